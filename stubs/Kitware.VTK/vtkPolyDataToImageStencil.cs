// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): rasterises
// closed outlines onto the output grid. A point is inside when, moved along an outline's sweep onto
// the outline's plane (within the sweep), it lies inside that outline; input that was not extruded
// is taken along z, so every slice gets the outline's shape.
using System;
using System.Linq;

namespace Kitware.VTK
{
    /// <summary>Which grid points of an extent are inside the stencil.</summary>
    public class vtkImageStencilData : vtkDataObject
    {
        internal int[] Extent = { 0, -1, 0, -1, 0, -1 };
        internal bool[] Inside = new bool[0];

        internal bool IsInside(int x, int y, int z)
        {
            int[] e = Extent;
            if (x < e[0] || x > e[1] || y < e[2] || y > e[3] || z < e[4] || z > e[5])
                return false;
            return Inside[((z - e[4]) * (e[3] - e[2] + 1) + (y - e[2])) * (e[1] - e[0] + 1) + (x - e[0])];
        }
    }

    public class vtkPolyDataToImageStencil : vtkAlgorithm
    {
        private readonly vtkImageStencilData output = new vtkImageStencilData();
        private double[] outputOrigin = { 0, 0, 0 };
        private double[] outputSpacing = { 1, 1, 1 };
        private int[] outputWholeExtent = { 0, -1, 0, -1, 0, -1 };

        public static vtkPolyDataToImageStencil New()
        {
            return new vtkPolyDataToImageStencil();
        }

        public void SetOutputOrigin(double x, double y, double z)
        {
            outputOrigin = new[] { x, y, z };
            Modified();
        }

        public void SetOutputSpacing(double x, double y, double z)
        {
            outputSpacing = new[] { x, y, z };
            Modified();
        }

        public void SetOutputWholeExtent(int x0, int x1, int y0, int y1, int z0, int z1)
        {
            outputWholeExtent = new[] { x0, x1, y0, y1, z0, z1 };
            Modified();
        }

        public void SetTolerance(double t)
        {
            Modified();
        }

        public vtkImageStencilData GetOutput()
        {
            return output;
        }

        public override vtkDataObject GetOutputDataObject(int port)
        {
            return output;
        }

        protected override void Execute()
        {
            vtkPolyData input = (vtkPolyData)GetInputDataObject(0);
            int[] e = outputWholeExtent;
            int nx = Math.Max(0, e[1] - e[0] + 1), ny = Math.Max(0, e[3] - e[2] + 1), nz = Math.Max(0, e[5] - e[4] + 1);
            bool[] inside = new bool[nx * ny * nz];
            var sweeps = input.Extrusions.Count > 0
                ? input.Extrusions.ToList()
                : input.Outlines().Select(o => Tuple.Create(o, (double[])null)).ToList();
            for (int k = 0; k < nz; k++)
                for (int j = 0; j < ny; j++)
                    for (int i = 0; i < nx; i++)
                    {
                        double[] p =
                        {
                            outputOrigin[0] + (e[0] + i) * outputSpacing[0],
                            outputOrigin[1] + (e[2] + j) * outputSpacing[1],
                            outputOrigin[2] + (e[4] + k) * outputSpacing[2]
                        };
                        inside[(k * ny + j) * nx + i] = sweeps.Any(s => Contains(s.Item1, s.Item2, p));
                    }
            output.Extent = (int[])e.Clone();
            output.Inside = inside;
            output.Modified();
        }

        /// <summary>Whether p, moved along sweep (z when null) onto the outline's plane, is inside it.</summary>
        private static bool Contains(double[][] outline, double[] sweep, double[] p)
        {
            if (outline.Length < 3)
                return false;
            if (sweep == null)
                return InPolygon(outline, p, 0, 1);
            // Plane normal of the outline (Newell's method).
            double[] n = new double[3];
            for (int i = 0; i < outline.Length; i++)
            {
                double[] a = outline[i], b = outline[(i + 1) % outline.Length];
                n[0] += (a[1] - b[1]) * (a[2] + b[2]);
                n[1] += (a[2] - b[2]) * (a[0] + b[0]);
                n[2] += (a[0] - b[0]) * (a[1] + b[1]);
            }
            double denominator = Dot(sweep, n);
            if (Math.Abs(denominator) < 1e-12)
                return false;
            double[] d = { p[0] - outline[0][0], p[1] - outline[0][1], p[2] - outline[0][2] };
            double t = Dot(d, n) / denominator;
            if (t < 0 || t > 1)
                return false;
            double[] q = { p[0] - t * sweep[0], p[1] - t * sweep[1], p[2] - t * sweep[2] };
            // Test in the coordinate plane the outline's plane is closest to.
            int drop = Math.Abs(n[0]) >= Math.Abs(n[1]) && Math.Abs(n[0]) >= Math.Abs(n[2]) ? 0 : Math.Abs(n[1]) >= Math.Abs(n[2]) ? 1 : 2;
            return InPolygon(outline, q, drop == 0 ? 1 : 0, drop == 2 ? 1 : 2);
        }

        /// <summary>Crossing test of p against the closed outline in axes u and v.</summary>
        private static bool InPolygon(double[][] outline, double[] p, int u, int v)
        {
            bool inside = false;
            for (int i = 0, j = outline.Length - 1; i < outline.Length; j = i++)
            {
                double[] a = outline[i], b = outline[j];
                if ((a[v] > p[v]) != (b[v] > p[v]) && p[u] < (b[u] - a[u]) * (p[v] - a[v]) / (b[v] - a[v]) + a[u])
                    inside = !inside;
            }
            return inside;
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }
    }
}
