namespace Melvevan.WS.Service
{
    /// <summary>
    /// One image's slot on a film page: which slice of which volume it shows, on which page and in
    /// which viewport, and the view settings kept for it. WW and WL hold -999999 while unset, and
    /// a zoom of 0 means unset.
    /// </summary>
    public class ShowFilmImage
    {
        private double[] resetCurrentCameraPosition;
        private double[] currentCameraFocalPoint;

        public int GlobalIndex { get; set; }
        public int PageIndex { get; set; }
        public int PositionIndex { get; set; }
        public int VtkImageDataIndex { get; set; }
        public int SliceIndex { get; set; }
        public int ImageCount { get; set; }
        public bool isDeleted { get; set; }
        public bool isCheckd { get; set; }
        public double rotate { get; set; }
        public double zoom { get; set; }
        public double WW { get; set; }
        public double WL { get; set; }

        /// <summary>
        /// The camera starts as a new vtkCamera does: at (0, 0, 1) looking at the origin.
        /// </summary>
        public ShowFilmImage()
        {
            this.WW = -999999;
            this.WL = -999999;
            this.resetCurrentCameraPosition = new double[] { 0, 0, 1 };
            this.currentCameraFocalPoint = new double[3];
        }

        /// <summary>
        /// These return the kept arrays, not copies, so the holder sets the camera in place.
        /// </summary>
        public double[] GetResetCurrentCameraPosition()
        {
            return resetCurrentCameraPosition;
        }

        public double[] GetCurrentCameraFocalPoint()
        {
            return currentCameraFocalPoint;
        }
    }
}
