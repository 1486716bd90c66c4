// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): values at
// points, interpolated linearly and clamped at the ends.
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    public class vtkPiecewiseFunction : vtkObject
    {
        private readonly SortedDictionary<double, double[]> points = new SortedDictionary<double, double[]>();

        public static vtkPiecewiseFunction New()
        {
            return new vtkPiecewiseFunction();
        }

        /// <summary>Adds (or replaces) the point at x; returns its index.</summary>
        public int AddPoint(double x, double y)
        {
            points[x] = new[] { y };
            Modified();
            return points.Keys.ToList().IndexOf(x);
        }

        public void RemoveAllPoints()
        {
            points.Clear();
            Modified();
        }

        public int GetSize()
        {
            return points.Count;
        }

        public double GetValue(double x)
        {
            return Interpolation.At(points, x, 1)[0];
        }
    }
}
