// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPiecewiseFunction : vtkDataObject
    {
        public static vtkPiecewiseFunction New()
        {
            return new vtkPiecewiseFunction();
        }
    }
}
