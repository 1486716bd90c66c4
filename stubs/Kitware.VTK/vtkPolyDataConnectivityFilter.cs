// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPolyDataConnectivityFilter : vtkAlgorithm
    {
        public static vtkPolyDataConnectivityFilter New()
        {
            return new vtkPolyDataConnectivityFilter();
        }
    }
}
