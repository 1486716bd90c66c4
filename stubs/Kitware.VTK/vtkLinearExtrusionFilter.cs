// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): sweeps the
// input's lines and polygons along Vector times ScaleFactor. The input carries no normals, so the
// normal extrusion also follows Vector. The output holds the input cells, their swept copies and
// one quad per swept edge, and records each outline with its sweep for the stencil.
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    public class vtkLinearExtrusionFilter : vtkPolyDataAlgorithm
    {
        private double scaleFactor = 1;
        private double[] vector = { 0, 0, 1 };

        public static vtkLinearExtrusionFilter New()
        {
            return new vtkLinearExtrusionFilter();
        }

        public void SetScaleFactor(double s)
        {
            scaleFactor = s;
            Modified();
        }

        public void SetVector(double x, double y, double z)
        {
            vector = new[] { x, y, z };
            Modified();
        }

        public void SetExtrusionTypeToNormalExtrusion()
        {
            Modified();
        }

        protected override void Execute()
        {
            vtkPolyData input = (vtkPolyData)GetInputDataObject(0);
            double[] sweep = vector.Select(v => v * scaleFactor).ToArray();
            long n = input.GetNumberOfPoints();
            vtkPoints points = vtkPoints.New();
            for (long i = 0; i < n; i++)
            {
                double[] p = input.GetPoints().GetPoint(i);
                points.InsertNextPoint(p[0], p[1], p[2]);
            }
            for (long i = 0; i < n; i++)
            {
                double[] p = input.GetPoints().GetPoint(i);
                points.InsertNextPoint(p[0] + sweep[0], p[1] + sweep[1], p[2] + sweep[2]);
            }
            vtkCellArray lines = new vtkCellArray();
            vtkCellArray polys = new vtkCellArray();
            foreach (List<long> c in input.GetLines().Cells)
            {
                lines.Add(c);
                lines.Add(c.Select(id => id + n));
            }
            foreach (List<long> c in input.GetLines().Cells.Concat(input.Polys.Cells))
            {
                for (int i = 0; i + 1 < c.Count; i++)
                    polys.Add(new[] { c[i], c[i + 1], c[i + 1] + n, c[i] + n });
            }
            foreach (List<long> c in input.Polys.Cells)
            {
                polys.Add(c);
                polys.Add(c.Select(id => id + n));
            }
            SetOutput(points, lines, polys);
            foreach (double[][] outline in input.Outlines())
                GetOutput().Extrusions.Add(System.Tuple.Create(outline, sweep));
        }
    }
}
