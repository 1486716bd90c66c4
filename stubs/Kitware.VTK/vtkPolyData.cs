// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): points with
// line and polygon cells. Extrusion records each outline swept along a vector, for the stencil.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    public class vtkPolyData : vtkDataSet
    {
        private vtkPoints points;
        private vtkCellArray lines;

        public static vtkPolyData New()
        {
            return new vtkPolyData();
        }

        /// <summary>Polygon cells (sources fill them).</summary>
        internal vtkCellArray Polys { get; set; } = new vtkCellArray();

        /// <summary>Outlines (point lists) swept along a vector, one per extruded outline.</summary>
        internal List<Tuple<double[][], double[]>> Extrusions { get; } = new List<Tuple<double[][], double[]>>();

        public void SetPoints(vtkPoints p)
        {
            points = p;
            Modified();
        }

        public vtkPoints GetPoints()
        {
            return points;
        }

        public void SetLines(vtkCellArray l)
        {
            lines = l;
            Modified();
        }

        public vtkCellArray GetLines()
        {
            return lines ?? (lines = new vtkCellArray());
        }

        public long GetNumberOfPoints()
        {
            return points == null ? 0 : points.GetNumberOfPoints();
        }

        public long GetNumberOfPolys()
        {
            return Polys.Cells.Count;
        }

        public void DeepCopy(vtkDataObject source)
        {
            vtkPolyData src = (vtkPolyData)source;
            points = vtkPoints.New();
            if (src.points != null)
                points.DeepCopy(src.points);
            lines = Copy(src.GetLines());
            Polys = Copy(src.Polys);
            Extrusions.Clear();
            Extrusions.AddRange(src.Extrusions);
            Modified();
        }

        /// <summary>Bounds of the points; 1, -1, ... while there are none.</summary>
        public override double[] GetBounds()
        {
            long n = GetNumberOfPoints();
            if (n == 0)
                return new double[] { 1, -1, 1, -1, 1, -1 };
            double[] b = { double.MaxValue, double.MinValue, double.MaxValue, double.MinValue, double.MaxValue, double.MinValue };
            for (long i = 0; i < n; i++)
            {
                double[] p = points.GetPoint(i);
                for (int k = 0; k < 3; k++)
                {
                    b[2 * k] = Math.Min(b[2 * k], p[k]);
                    b[2 * k + 1] = Math.Max(b[2 * k + 1], p[k]);
                }
            }
            return b;
        }

        /// <summary>Every line and polygon cell as its list of points.</summary>
        internal IEnumerable<double[][]> Outlines()
        {
            return GetLines().Cells.Concat(Polys.Cells).Select(c => c.Select(id => points.GetPoint(id)).ToArray());
        }

        private static vtkCellArray Copy(vtkCellArray source)
        {
            vtkCellArray copy = new vtkCellArray();
            foreach (List<long> c in source.Cells)
                copy.Add(c);
            return copy;
        }
    }

    /// <summary>Base of the sources and filters whose output is poly data.</summary>
    public class vtkPolyDataAlgorithm : vtkAlgorithm
    {
        private readonly vtkPolyData output = new vtkPolyData();

        public vtkPolyData GetOutput()
        {
            return output;
        }

        public override vtkDataObject GetOutputDataObject(int port)
        {
            return output;
        }

        /// <summary>Replaces the output's content with the given points and cells.</summary>
        protected void SetOutput(vtkPoints points, vtkCellArray lines, vtkCellArray polys)
        {
            output.SetPoints(points);
            output.SetLines(lines);
            output.Polys = polys;
            output.Extrusions.Clear();
        }
    }
}
