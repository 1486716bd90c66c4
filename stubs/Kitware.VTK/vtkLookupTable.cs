// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkLookupTable : vtkScalarsToColors
    {
        public static vtkLookupTable New()
        {
            return new vtkLookupTable();
        }
    }
}
