// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
namespace Kitware.VTK
{
    public class vtkPolyData : vtkDataSet
    {
        public static vtkPolyData New()
        {
            return new vtkPolyData();
        }

        public override double[] GetBounds()
        {
            return new double[] { 1, -1, 1, -1, 1, -1 };
        }
    }
}
