// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkCellArray : vtkObject
    {
        public static vtkCellArray New()
        {
            return new vtkCellArray();
        }
    }
}
