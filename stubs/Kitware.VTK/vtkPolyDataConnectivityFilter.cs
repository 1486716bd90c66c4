// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): no regions
// are extracted; the output is the input unchanged.
namespace Kitware.VTK
{
    public class vtkPolyDataConnectivityFilter : vtkPolyDataAlgorithm
    {
        public static vtkPolyDataConnectivityFilter New()
        {
            return new vtkPolyDataConnectivityFilter();
        }

        public void SetExtractionModeToLargestRegion()
        {
            Modified();
        }

        protected override void Execute()
        {
            GetOutput().DeepCopy(GetInputDataObject(0));
        }
    }
}
