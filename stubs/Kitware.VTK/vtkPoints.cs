// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPoints : vtkObject
    {
        public static vtkPoints New()
        {
            return new vtkPoints();
        }
    }
}
