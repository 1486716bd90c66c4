// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): closest point
// by brute force over the points it was built from.
namespace Kitware.VTK
{
    public class vtkKdTree : vtkObject
    {
        private vtkPoints points = vtkPoints.New();

        public static vtkKdTree New()
        {
            return new vtkKdTree();
        }

        public void BuildLocatorFromPoints(vtkPoints p)
        {
            points = vtkPoints.New();
            points.DeepCopy(p);
        }

        /// <summary>Id of the closest point (-1 when there is none); dist2 gets its squared distance.</summary>
        public long FindClosestPoint(double x, double y, double z, ref double dist2)
        {
            long best = -1;
            for (long i = 0; i < points.GetNumberOfPoints(); i++)
            {
                double[] p = points.GetPoint(i);
                double d = (p[0] - x) * (p[0] - x) + (p[1] - y) * (p[1] - y) + (p[2] - z) * (p[2] - z);
                if (best < 0 || d < dist2)
                {
                    best = i;
                    dist2 = d;
                }
            }
            return best;
        }
    }
}
