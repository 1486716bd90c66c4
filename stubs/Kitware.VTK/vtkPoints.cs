// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): a list of 3D
// points.
using System.Collections.Generic;

namespace Kitware.VTK
{
    public class vtkPoints : vtkObject
    {
        private readonly List<double[]> points = new List<double[]>();
        private int dataType = 10;

        public static vtkPoints New()
        {
            return new vtkPoints();
        }

        public void SetDataTypeToDouble()
        {
            dataType = 11;
        }

        /// <summary>Type code of the stored coordinates: float (10) until set to double (11).</summary>
        public int GetDataType()
        {
            return dataType;
        }

        public long GetNumberOfPoints()
        {
            return points.Count;
        }

        /// <summary>Grows with points at the origin or drops the points past n.</summary>
        public void SetNumberOfPoints(long n)
        {
            while (points.Count < n)
                points.Add(new double[3]);
            if (points.Count > n)
                points.RemoveRange((int)n, points.Count - (int)n);
            Modified();
        }

        public void SetPoint(long id, double x, double y, double z)
        {
            if (id >= points.Count)
                SetNumberOfPoints(id + 1);
            points[(int)id] = new[] { x, y, z };
            Modified();
        }

        public long InsertNextPoint(double x, double y, double z)
        {
            points.Add(new[] { x, y, z });
            Modified();
            return points.Count - 1;
        }

        public double[] GetPoint(long id)
        {
            return (double[])points[(int)id].Clone();
        }

        public void Initialize()
        {
            Reset();
        }

        public void Reset()
        {
            points.Clear();
            Modified();
        }

        internal void DeepCopy(vtkPoints source)
        {
            points.Clear();
            foreach (double[] p in source.points)
                points.Add((double[])p.Clone());
            dataType = source.dataType;
            Modified();
        }
    }
}
