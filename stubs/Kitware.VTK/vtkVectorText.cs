// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkVectorText : vtkAlgorithm
    {
        public static vtkVectorText New()
        {
            return new vtkVectorText();
        }
    }
}
