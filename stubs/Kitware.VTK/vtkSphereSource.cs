// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkSphereSource : vtkAlgorithm
    {
        public static vtkSphereSource New()
        {
            return new vtkSphereSource();
        }
    }
}
