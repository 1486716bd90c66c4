// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkColorTransferFunction : vtkScalarsToColors
    {
        public static vtkColorTransferFunction New()
        {
            return new vtkColorTransferFunction();
        }
    }
}
