// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): cells as lists
// of point ids.
using System.Collections.Generic;

namespace Kitware.VTK
{
    public class vtkCellArray : vtkObject
    {
        internal readonly List<List<long>> Cells = new List<List<long>>();

        public static vtkCellArray New()
        {
            return new vtkCellArray();
        }

        /// <summary>Starts a cell of npts points; InsertCellPoint fills it.</summary>
        public long InsertNextCell(int npts)
        {
            Cells.Add(new List<long>(npts));
            Modified();
            return Cells.Count - 1;
        }

        public long InsertNextCell(vtkCell cell)
        {
            vtkIdList ids = cell.GetPointIds();
            List<long> c = new List<long>();
            for (long i = 0; i < ids.GetNumberOfIds(); i++)
                c.Add(ids.GetId(i));
            Cells.Add(c);
            Modified();
            return Cells.Count - 1;
        }

        public void InsertCellPoint(long id)
        {
            Cells[Cells.Count - 1].Add(id);
            Modified();
        }

        internal void Add(IEnumerable<long> ids)
        {
            Cells.Add(new List<long>(ids));
        }
    }
}
