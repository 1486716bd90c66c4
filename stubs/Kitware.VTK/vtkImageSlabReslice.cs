// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkImageSlabReslice : vtkAlgorithm
    {
        public static vtkImageSlabReslice New()
        {
            return new vtkImageSlabReslice();
        }
    }
}
