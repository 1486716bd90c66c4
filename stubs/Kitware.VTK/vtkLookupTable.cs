// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a table of
// RGBA entries spread evenly over the table range. Entries never set stay 0, 0, 0, 1.
using System;

namespace Kitware.VTK
{
    public class vtkLookupTable : vtkScalarsToColors
    {
        private double[][] table = NewTable(256);
        private double[] range = { 0, 1 };

        public static vtkLookupTable New()
        {
            return new vtkLookupTable();
        }

        public void SetNumberOfColors(int n)
        {
            double[][] t = NewTable(n);
            Array.Copy(table, t, Math.Min(n, table.Length));
            table = t;
            Modified();
        }

        public int GetNumberOfColors()
        {
            return table.Length;
        }

        public void SetTableRange(double min, double max)
        {
            range = new[] { min, max };
            Modified();
        }

        public double[] GetTableRange()
        {
            return (double[])range.Clone();
        }

        public void SetTableValue(long i, double r, double g, double b, double a)
        {
            table[i] = new[] { r, g, b, a };
            Modified();
        }

        public double[] GetTableValue(long i)
        {
            return (double[])table[i].Clone();
        }

        /// <summary>The entries are kept as set; nothing is generated.</summary>
        public void Build()
        {
        }

        /// <summary>Index of the entry for v, clamped to the table.</summary>
        private long Index(double v)
        {
            double f = range[1] > range[0] ? (v - range[0]) / (range[1] - range[0]) : 0;
            return Math.Max(0, Math.Min(table.Length - 1, (long)Math.Floor(f * table.Length)));
        }

        public override double[] GetColor(double v)
        {
            double[] e = table[Index(v)];
            return new[] { e[0], e[1], e[2] };
        }

        private static double[][] NewTable(int n)
        {
            double[][] t = new double[n][];
            for (int i = 0; i < n; i++)
                t[i] = new double[] { 0, 0, 0, 1 };
            return t;
        }
    }
}
