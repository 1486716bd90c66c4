// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkMatrix4x4 : vtkObject
    {
        public static vtkMatrix4x4 New()
        {
            return new vtkMatrix4x4();
        }
    }
}
