// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPolyLineSource : vtkAlgorithm
    {
        public static vtkPolyLineSource New()
        {
            return new vtkPolyLineSource();
        }
    }
}
