// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkKdTree : vtkObject
    {
        public static vtkKdTree New()
        {
            return new vtkKdTree();
        }
    }
}
