// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a regular
// polygon around Center in the plane normal to z.
using System;

namespace Kitware.VTK
{
    /// <summary>
    /// Builds a single polygon cell of evenly spaced points on a circle around the centre, in the
    /// centre's z plane.
    /// </summary>
    public class vtkRegularPolygonSource : vtkPolyDataAlgorithm
    {
        private int numberOfSides = 6;
        private double radius = 0.5;
        private double[] center = { 0, 0, 0 };

        public static vtkRegularPolygonSource New()
        {
            return new vtkRegularPolygonSource();
        }

        public void SetNumberOfSides(int n)
        {
            numberOfSides = n;
            Modified();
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

        protected override void Execute()
        {
            vtkPoints points = vtkPoints.New();
            for (int i = 0; i < numberOfSides; i++)
            {
                double a = 2 * Math.PI * i / numberOfSides;
                points.InsertNextPoint(center[0] + radius * Math.Cos(a), center[1] + radius * Math.Sin(a), center[2]);
            }
            vtkCellArray polys = new vtkCellArray();
            polys.InsertNextCell(numberOfSides);
            for (int i = 0; i < numberOfSides; i++)
                polys.InsertCellPoint(i);
            SetOutput(points, new vtkCellArray(), polys);
        }
    }
}
