// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkRegularPolygonSource : vtkAlgorithm
    {
        public static vtkRegularPolygonSource New()
        {
            return new vtkRegularPolygonSource();
        }
    }
}
