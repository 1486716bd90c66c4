// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): one poly line
// through its points.
namespace Kitware.VTK
{
    public class vtkPolyLineSource : vtkPolyDataAlgorithm
    {
        private vtkPoints points = vtkPoints.New();

        public static vtkPolyLineSource New()
        {
            return new vtkPolyLineSource();
        }

        public void SetNumberOfPoints(long n)
        {
            points.SetNumberOfPoints(n);
            Modified();
        }

        public long GetNumberOfPoints()
        {
            return points.GetNumberOfPoints();
        }

        public void SetPoint(long id, double x, double y, double z)
        {
            points.SetPoint(id, x, y, z);
            Modified();
        }

        /// <summary>Uses the given points themselves (not a copy).</summary>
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
            outPoints.DeepCopy(points);
            SetOutput(outPoints, PolyLineSource.Line(outPoints.GetNumberOfPoints()), new vtkCellArray());
        }
    }

    internal static class PolyLineSource
    {
        /// <summary>One cell through points 0..n-1.</summary>
        internal static vtkCellArray Line(long n)
        {
            vtkCellArray cells = new vtkCellArray();
            if (n == 0)
                return cells;
            cells.InsertNextCell((int)n);
            for (long i = 0; i < n; i++)
                cells.InsertCellPoint(i);
            return cells;
        }
    }
}
