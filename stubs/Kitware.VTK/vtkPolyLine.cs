// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): cells, their
// id lists and the poly line.
using System.Collections.Generic;

namespace Kitware.VTK
{
    public class vtkIdList : vtkObject
    {
        private readonly List<long> ids = new List<long>();

        public static vtkIdList New()
        {
            return new vtkIdList();
        }

        public void SetNumberOfIds(long n)
        {
            while (ids.Count < n)
                ids.Add(0);
            if (ids.Count > n)
                ids.RemoveRange((int)n, ids.Count - (int)n);
        }

        public long GetNumberOfIds()
        {
            return ids.Count;
        }

        /// <summary>
        /// An index at or past the count throws here, whereas VTK's id list does no range check.
        /// </summary>
        public void SetId(long i, long id)
        {
            ids[(int)i] = id;
        }

        public long GetId(long i)
        {
            return ids[(int)i];
        }
    }

    public abstract class vtkCell : vtkObject
    {
        private readonly vtkIdList pointIds = new vtkIdList();

        public vtkIdList GetPointIds()
        {
            return pointIds;
        }
    }

    public class vtkPolyLine : vtkCell
    {
        public static vtkPolyLine New()
        {
            return new vtkPolyLine();
        }
    }
}
