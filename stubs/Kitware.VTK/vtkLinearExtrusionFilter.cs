// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkLinearExtrusionFilter : vtkAlgorithm
    {
        public static vtkLinearExtrusionFilter New()
        {
            return new vtkLinearExtrusionFilter();
        }
    }
}
