/*
 * Shows a mask volume slice in a vtkImageActor fed by an ImageDataReslice. Call SetImageData and
 * SetResliceAxes first, then InitActor to run the reslice and attach its output, which sets color
 * window 5, level 0.5 and opacity 0.5. Update reruns the reslice after the data changes, and
 * SetColor replaces the lookup table.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class MaskActor
    {
        private ImageDataReslice maskReslice;
        protected vtkImageActor maskActor;
        public string maskActorId { get; set; }
        protected double[] maskColor = { 0, 0, 0 };


        public MaskActor(string maskActorId = "")
        {
            maskReslice = new ImageDataReslice();
            maskActor = vtkImageActor.New();
            this.maskActorId = maskActorId;
        }

        public void SetImageData(vtkImageData im)
        {
            maskReslice.SetImageData(im);
        }

        /// <summary>
        /// Turns the actor 180 degrees about the z axis, and each call adds another 180 degrees.
        /// </summary>
        public void RotateZ()
        {
            maskActor.RotateZ(180);
        }

        public void SetResliceAxes(int ra)
        {
            maskReslice.SetResliceAxes(ra);
        }

        /// <summary>
        /// 设置mask颜色及透明度等，根据类型选择，这里就不设置opacity了。
        /// </summary>
        public virtual void SetColor(double r, double g, double b, double a = 1)
        {
            maskColor[0] = r;
            maskColor[1] = g;
            maskColor[2] = b;

            // The two-entry table over the range 0 to 3071 makes entry 0 fully transparent and
            // gives entry 1 the requested color and alpha. The RGB values are also stored for
            // GetColor.
            vtkLookupTable lut = new vtkLookupTable();
            lut.SetNumberOfColors(2);
            lut.SetTableRange(0, 3071);
            lut.SetTableValue(0, 0, 0, 1, 0);
            lut.SetTableValue(1, r, g, b, a);
            lut.Build();

            //Set lookup table.
            maskActor.GetProperty().SetLookupTable(lut);
        }

        public void SetOpacity(double o)
        {
            maskActor.GetProperty().SetOpacity(o);
        }

        public void InitActor()
        {
            maskReslice.Initialize();
            maskReslice.Update();

            // The display extent is copied from the reslice output, and the output's origin is set
            // to 0,0,0 before it is attached to the actor.
            int[] imgExtent = maskReslice.GetOutput().GetExtent();
            maskReslice.GetOutput().SetOrigin(0, 0, 0);
            maskActor.SetDisplayExtent(imgExtent[0], imgExtent[1], imgExtent[2], imgExtent[3], imgExtent[4], imgExtent[5]);
            maskActor.SetInputData(maskReslice.GetOutput());

            maskActor.GetProperty().SetColorWindow(5);
            maskActor.GetProperty().SetColorLevel(0.5);
            maskActor.GetProperty().SetOpacity(0.5);
        }

        /// <summary>
        /// Same as InitActor, but the display extent comes from the arguments and the output's
        /// origin is left as it is.
        /// </summary>
        public void InitActor(int x_min, int x_max, int y_min, int y_max, int z_min, int z_max)
        {
            maskReslice.Initialize();
            maskReslice.Update();

            int[] imgExtent = maskReslice.GetOutput().GetExtent();
            maskActor.SetDisplayExtent(x_min, x_max, y_min, y_max, z_min, z_max);
            maskActor.SetInputData(maskReslice.GetOutput());

            maskActor.GetProperty().SetColorWindow(5);
            maskActor.GetProperty().SetColorLevel(0.5);
            maskActor.GetProperty().SetOpacity(0.5);
        }

        public vtkImageActor GetImageActor()
        {
            return maskActor;
        }

        public ImageDataReslice GetMaskReslice()
        {
            return maskReslice;
        }

        /// <summary>
        /// Returns the stored array itself, so changes a caller makes to it also change maskColor.
        /// </summary>
        public double[] GetColor()
        {
            return maskColor;
        }

        public void Update()
        {
            maskReslice.Update();
            maskActor.SetInputData(maskReslice.GetOutput());
            maskActor.Update();
        }
    }
}
