// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkAppendPolyData : vtkAlgorithm
    {
        public static vtkAppendPolyData New()
        {
            return new vtkAppendPolyData();
        }
    }
}
