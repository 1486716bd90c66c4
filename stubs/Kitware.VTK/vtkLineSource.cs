// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkLineSource : vtkAlgorithm
    {
        public static vtkLineSource New()
        {
            return new vtkLineSource();
        }
    }
}
