// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): joins the
// points, cells and sweeps of all its inputs.
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    public class vtkAppendPolyData : vtkPolyDataAlgorithm
    {
        public static vtkAppendPolyData New()
        {
            return new vtkAppendPolyData();
        }

        /// <summary>
        /// Only points, lines, polygons and sweeps are joined here, whereas VTK's filter also
        /// appends vertices, strips and the point and cell data arrays.
        /// </summary>
        protected override void Execute()
        {
            vtkPoints points = vtkPoints.New();
            vtkCellArray lines = new vtkCellArray();
            vtkCellArray polys = new vtkCellArray();
            List<System.Tuple<double[][], double[]>> extrusions = new List<System.Tuple<double[][], double[]>>();
            for (int i = 0; i < InputCount; i++)
            {
                vtkPolyData input = (vtkPolyData)GetInputDataObject(i);
                long offset = points.GetNumberOfPoints();
                for (long j = 0; j < input.GetNumberOfPoints(); j++)
                {
                    double[] p = input.GetPoints().GetPoint(j);
                    points.InsertNextPoint(p[0], p[1], p[2]);
                }
                foreach (List<long> c in input.GetLines().Cells)
                    lines.Add(c.Select(id => id + offset));
                foreach (List<long> c in input.Polys.Cells)
                    polys.Add(c.Select(id => id + offset));
                extrusions.AddRange(input.Extrusions);
            }
            SetOutput(points, lines, polys);
            GetOutput().Extrusions.AddRange(extrusions);
        }
    }
}
