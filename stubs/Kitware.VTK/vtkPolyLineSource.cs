// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): one poly line
// through its points.
namespace Kitware.VTK
{
    public class vtkPolyLineSource : vtkPolyDataAlgorithm
    {
        private vtkPoints points = vtkPoints.New();
        private int closed;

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

        public void SetClosed(int c)
        {
            closed = c;
            Modified();
        }

        public int GetClosed()
        {
            return closed;
        }

        protected override void Execute()
        {
            vtkPoints outPoints = vtkPoints.New();
            outPoints.DeepCopy(points);
            SetOutput(outPoints, PolyLineSource.Line(outPoints.GetNumberOfPoints(), closed != 0), new vtkCellArray());
        }
    }

    internal static class PolyLineSource
    {
        /// <summary>One cell through points 0..n-1, back to 0 when closed.</summary>
        internal static vtkCellArray Line(long n, bool closed)
        {
            vtkCellArray cells = new vtkCellArray();
            if (n == 0)
                return cells;
            cells.InsertNextCell((int)n + (closed ? 1 : 0));
            for (long i = 0; i < n; i++)
                cells.InsertCellPoint(i);
            if (closed)
                cells.InsertCellPoint(0);
            return cells;
        }
    }
}
