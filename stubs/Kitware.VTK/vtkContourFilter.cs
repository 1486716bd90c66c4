// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkContourFilter : vtkAlgorithm
    {
        public static vtkContourFilter New()
        {
            return new vtkContourFilter();
        }
    }
}
