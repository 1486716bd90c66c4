// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPolyDataToImageStencil : vtkAlgorithm
    {
        public static vtkPolyDataToImageStencil New()
        {
            return new vtkPolyDataToImageStencil();
        }
    }
}
