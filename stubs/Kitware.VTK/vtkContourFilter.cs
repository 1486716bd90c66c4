// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): keeps its
// contour values; no surface is computed, the output stays empty.
using System.Collections.Generic;

namespace Kitware.VTK
{
    public class vtkContourFilter : vtkPolyDataAlgorithm
    {
        private readonly Dictionary<int, double> values = new Dictionary<int, double>();

        public static vtkContourFilter New()
        {
            return new vtkContourFilter();
        }

        public void SetValue(int i, double value)
        {
            values[i] = value;
            Modified();
        }

        public double GetValue(int i)
        {
            return values.TryGetValue(i, out double v) ? v : 0;
        }
    }
}
