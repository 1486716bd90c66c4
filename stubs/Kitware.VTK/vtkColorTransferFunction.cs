// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): RGB points
// over scalar values, interpolated linearly and clamped at the ends.
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    public class vtkColorTransferFunction : vtkScalarsToColors
    {
        private readonly SortedDictionary<double, double[]> points = new SortedDictionary<double, double[]>();

        public static vtkColorTransferFunction New()
        {
            return new vtkColorTransferFunction();
        }

        /// <summary>Adds (or replaces) the point at x; returns its index.</summary>
        public int AddRGBPoint(double x, double r, double g, double b)
        {
            points[x] = new[] { r, g, b };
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

        public double[] GetColor(double v)
        {
            return Interpolation.At(points, v, 3);
        }
    }

    internal static class Interpolation
    {
        /// <summary>Linear interpolation of the values at v; zeros when there are no points.</summary>
        internal static double[] At(SortedDictionary<double, double[]> points, double v, int size)
        {
            if (points.Count == 0)
                return new double[size];
            KeyValuePair<double, double[]> lower = points.First();
            foreach (KeyValuePair<double, double[]> p in points)
            {
                if (p.Key >= v)
                {
                    if (p.Key == lower.Key || v <= lower.Key)
                        return (double[])p.Value.Clone();
                    double t = (v - lower.Key) / (p.Key - lower.Key);
                    return lower.Value.Select((a, i) => a + t * (p.Value[i] - a)).ToArray();
                }
                lower = p;
            }
            return (double[])lower.Value.Clone();
        }
    }
}
