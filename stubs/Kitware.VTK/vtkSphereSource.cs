// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a sphere of
// triangles, 8 steps around and 8 from pole to pole.
using System;

namespace Kitware.VTK
{
    public class vtkSphereSource : vtkPolyDataAlgorithm
    {
        /// <summary>
        /// Resolution is fixed at 8 steps each way, which equals the VTK defaults, but the library
        /// class lets the theta and phi resolutions be set, and this stub has no setters for them.
        /// </summary>
        private const int Steps = 8;
        private double radius = 0.5;
        private double[] center = { 0, 0, 0 };

        public static vtkSphereSource New()
        {
            return new vtkSphereSource();
        }

        public void SetRadius(double r)
        {
            radius = r;
            Modified();
        }

        public void SetCenter(double x, double y, double z)
        {
            center = new[] { x, y, z };
            Modified();
        }

        /// <summary>Points: north pole, south pole, then rings; triangles join them.</summary>
        protected override void Execute()
        {
            vtkPoints points = vtkPoints.New();
            points.InsertNextPoint(center[0], center[1], center[2] + radius);
            points.InsertNextPoint(center[0], center[1], center[2] - radius);
            for (int r = 1; r < Steps; r++)
            {
                double phi = Math.PI * r / Steps;
                for (int s = 0; s < Steps; s++)
                {
                    double theta = 2 * Math.PI * s / Steps;
                    points.InsertNextPoint(center[0] + radius * Math.Sin(phi) * Math.Cos(theta),
                        center[1] + radius * Math.Sin(phi) * Math.Sin(theta), center[2] + radius * Math.Cos(phi));
                }
            }
            vtkCellArray polys = new vtkCellArray();
            for (int s = 0; s < Steps; s++)
            {
                int next = (s + 1) % Steps;
                polys.Add(new long[] { 0, 2 + s, 2 + next });
                for (int r = 1; r < Steps - 1; r++)
                {
                    long a = 2 + (r - 1) * Steps, b = 2 + r * Steps;
                    polys.Add(new[] { a + s, b + s, b + next });
                    polys.Add(new[] { a + s, b + next, a + next });
                }
                long last = 2 + (Steps - 2) * Steps;
                polys.Add(new[] { 1, last + next, last + s });
            }
            SetOutput(points, new vtkCellArray(), polys);
        }
    }
}
