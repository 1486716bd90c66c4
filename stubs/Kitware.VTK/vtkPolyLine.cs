// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPolyLine : vtkObject
    {
        public static vtkPolyLine New()
        {
            return new vtkPolyLine();
        }
    }
}
