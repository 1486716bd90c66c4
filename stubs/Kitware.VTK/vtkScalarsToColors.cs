// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkScalarsToColors : vtkObject
    {
        public static vtkScalarsToColors New()
        {
            return new vtkScalarsToColors();
        }
    }
}
