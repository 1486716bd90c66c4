// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): keeps its
// extraction mode; no regions are extracted, the output is the input unchanged.
namespace Kitware.VTK
{
    public class vtkPolyDataConnectivityFilter : vtkPolyDataAlgorithm
    {
        private int extractionMode = 5;

        public static vtkPolyDataConnectivityFilter New()
        {
            return new vtkPolyDataConnectivityFilter();
        }

        public void SetExtractionModeToLargestRegion()
        {
            extractionMode = 5;
            Modified();
        }

        /// <summary>5 is the largest region (also the mode until set).</summary>
        public int GetExtractionMode()
        {
            return extractionMode;
        }

        protected override void Execute()
        {
            GetOutput().DeepCopy(GetInputDataObject(0));
        }
    }
}
