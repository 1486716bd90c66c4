// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkImageStencil : vtkAlgorithm
    {
        public static vtkImageStencil New()
        {
            return new vtkImageStencil();
        }
    }
}
