// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkDecimatePro : vtkAlgorithm
    {
        public static vtkDecimatePro New()
        {
            return new vtkDecimatePro();
        }
    }
}
