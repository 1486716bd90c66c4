// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a 4x4
// matrix, identity when made.
namespace Kitware.VTK
{
    public class vtkMatrix4x4 : vtkObject
    {
        private readonly double[,] elements = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

        public static vtkMatrix4x4 New()
        {
            return new vtkMatrix4x4();
        }

        public void SetElement(int row, int column, double value)
        {
            elements[row, column] = value;
            Modified();
        }

        public double GetElement(int row, int column)
        {
            return elements[row, column];
        }
    }
}
