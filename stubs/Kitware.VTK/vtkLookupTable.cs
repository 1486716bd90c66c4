// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a colour
// table. Nothing reads its entries or range back, so none are kept.
namespace Kitware.VTK
{
    public class vtkLookupTable : vtkScalarsToColors
    {
        public static vtkLookupTable New()
        {
            return new vtkLookupTable();
        }

        public void SetNumberOfColors(int n)
        {
            Modified();
        }

        public void SetTableRange(double min, double max)
        {
            Modified();
        }

        public void SetTableValue(long i, double r, double g, double b, double a)
        {
            Modified();
        }

        /// <summary>Nothing is generated.</summary>
        public void Build()
        {
        }
    }
}
