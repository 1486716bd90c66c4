// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkInformation : vtkObject
    {
        public static vtkInformation New()
        {
            return new vtkInformation();
        }
    }
}
