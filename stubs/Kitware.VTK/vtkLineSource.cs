// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a line from
// Point1 to Point2 cut into Resolution segments, or a poly line through the points set.
namespace Kitware.VTK
{
    public class vtkLineSource : vtkPolyDataAlgorithm
    {
        private double[] point1 = { -0.5, 0, 0 };
        private double[] point2 = { 0.5, 0, 0 };
        private int resolution = 1;
        private vtkPoints points;

        public static vtkLineSource New()
        {
            return new vtkLineSource();
        }

        public void SetPoint1(double x, double y, double z)
        {
            point1 = new[] { x, y, z };
            Modified();
        }

        public double[] GetPoint1()
        {
            return (double[])point1.Clone();
        }

        public void SetPoint2(double x, double y, double z)
        {
            point2 = new[] { x, y, z };
            Modified();
        }

        public double[] GetPoint2()
        {
            return (double[])point2.Clone();
        }

        public void SetResolution(int r)
        {
            resolution = r;
            Modified();
        }

        public void SetPoints(vtkPoints p)
        {
            points = p;
            Modified();
        }

        public vtkPoints GetPoints()
        {
            return points;
        }

        protected override void Execute()
        {
            vtkPoints outPoints = vtkPoints.New();
            if (points != null && points.GetNumberOfPoints() > 0)
            {
                outPoints.DeepCopy(points);
            }
            else
            {
                int n = System.Math.Max(1, resolution);
                for (int i = 0; i <= n; i++)
                {
                    double t = (double)i / n;
                    outPoints.InsertNextPoint(point1[0] + t * (point2[0] - point1[0]), point1[1] + t * (point2[1] - point1[1]), point1[2] + t * (point2[2] - point1[2]));
                }
            }
            // Only points and line cells are set here; VTK's vtkLineSource also gives its output
            // points texture coordinates that run along the line.
            SetOutput(outPoints, PolyLineSource.Line(outPoints.GetNumberOfPoints()), new vtkCellArray());
        }
    }
}
