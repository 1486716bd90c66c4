// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): builds the
// voxel-face surface, not VTK's triangles. Each voxel above the first contour value gives a square
// face (4 points, 1 polygon) on each side whose neighbour is at or below it or outside the extent.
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

        protected override void Execute()
        {
            vtkImageData input = (vtkImageData)GetInputDataObject(0);
            double value = values.TryGetValue(0, out double v) ? v : 0;
            int[] e = input.GetExtent();
            double[] origin = input.GetOrigin();
            double[] spacing = input.GetSpacing();
            vtkPoints points = vtkPoints.New();
            vtkCellArray polys = new vtkCellArray();
            for (int z = e[4]; z <= e[5]; z++)
                for (int y = e[2]; y <= e[3]; y++)
                    for (int x = e[0]; x <= e[1]; x++)
                    {
                        if (input.GetScalarComponentAsDouble(x, y, z, 0) <= value)
                            continue;
                        int[] voxel = { x, y, z };
                        double[] centre = new double[3];
                        for (int k = 0; k < 3; k++)
                            centre[k] = origin[k] + voxel[k] * spacing[k];
                        for (int axis = 0; axis < 3; axis++)
                            for (int side = -1; side <= 1; side += 2)
                            {
                                int[] n = (int[])voxel.Clone();
                                n[axis] += side;
                                bool inside = n[axis] >= e[2 * axis] && n[axis] <= e[2 * axis + 1];
                                if (inside && input.GetScalarComponentAsDouble(n[0], n[1], n[2], 0) > value)
                                    continue;
                                // The face's centre is half a spacing from the voxel's centre; its
                                // corners are half a spacing off along the two other axes.
                                double[] c = (double[])centre.Clone();
                                c[axis] += side * spacing[axis] / 2;
                                int u = (axis + 1) % 3, w = (axis + 2) % 3;
                                List<long> face = new List<long>();
                                foreach (int[] d in new[] { new[] { -1, -1 }, new[] { 1, -1 }, new[] { 1, 1 }, new[] { -1, 1 } })
                                {
                                    double[] p = (double[])c.Clone();
                                    p[u] += d[0] * spacing[u] / 2;
                                    p[w] += d[1] * spacing[w] / 2;
                                    face.Add(points.InsertNextPoint(p[0], p[1], p[2]));
                                }
                                polys.Add(face);
                            }
                    }
            SetOutput(points, new vtkCellArray(), polys);
        }
    }
}
