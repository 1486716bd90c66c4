/*
 * Draws a polyline that the user builds point by point. Each InsertPoint appends to one shared
 * vtkPoints and to a parallel list of (x, y) copies, then wraps the points in a new
 * vtkPolyLineSource and reconnects the mapper. ClosePolygon repeats the first point, MoveActor
 * shifts every vertex, and the label's leader line is anchored to the vertex nearest the label
 * through a kd-tree search. Clear removes the actors and nulls the VTK fields, which ends the
 * object's use.
 */
using Kitware.VTK;
using System.Collections.Generic;

namespace Melvevan.WS.Renderer
{
    public class PolygonToolActor : ToolActorBase
    {
        protected vtkPolyLineSource polygonSource;
        protected vtkPoints polygonPoints;
        protected vtkActor polygonActor;
        /// <summary>
        /// Holds (x, y) for each vertex in the same order as polygonPoints; MoveActor relies on the
        /// two having equal length.
        /// </summary>
        public List<double[]> m_PlygonpointsList;

        public PolygonToolActor()
        {
           
            polygonSource = vtkPolyLineSource.New();
            polygonPoints = vtkPoints.New();
            polygonActor = vtkActor.New();
            m_PlygonpointsList = new List<double[]>();
            vtkPolyDataMapper polygonMapper = vtkPolyDataMapper.New();
            polygonMapper.SetInputConnection(polygonSource.GetOutputPort());
            polygonActor.SetMapper(polygonMapper);
            // Hidden until the first InsertPoint makes it visible.
            polygonActor.SetVisibility(0);
            polygonActor.GetProperty().SetLineWidth(2);
            actorType = ToolActorType.Polygon;
            textActor.SetFontSize(12);
           
        }

        public void SetColor(double r, double g, double b)
        {
            polygonActor.GetProperty().SetColor(r, g, b);
            textLine.SetColor(r, g, b);
            textActor.SetColor(r, g, b);
        }

        public void SetColor(double[] color)
        {
            polygonActor.GetProperty().SetColor(color[0] ,color[1],color[2]);
            textLine.SetColor(color[0], color[1], color[2]);
            textActor.SetColor(color[0], color[1], color[2]);
        }

        public void SetVisible(int b)
        {
            polygonActor.SetVisibility(b);
            textActor.SetVisible(b);
            textLine.SetVisible(b);
        }

        public void SetPickable(int b)
        {
            polygonActor.SetPickable(b);
        }

        public void InsertPoint(double x, double y, double z)
        {
            polygonActor.SetVisibility(1);
            
            polygonPoints.InsertNextPoint(x, y, z);
            polygonPoints.Modified();

            double[] p = new double[2];
            p[0] = x;
            p[1] = y;


            m_PlygonpointsList.Add(p);
            // Each insert builds a new source over the same vtkPoints and points the mapper at it;
            // GetData reads whichever source is current.
            polygonSource = vtkPolyLineSource.New();
            polygonSource.SetPoints(polygonPoints);
            polygonActor.GetMapper().SetInputConnection(polygonSource.GetOutputPort());
        }

        /// <summary>
        /// Needs at least two points; appends a copy of the first point so the polyline ends where
        /// it began. Calling it again appends the first point once more.
        /// </summary>
        public void ClosePolygon()
        {
            if (polygonPoints.GetNumberOfPoints() < 2)
            {
                return;
            }

      
            double[] p = polygonPoints.GetPoint(0);
            InsertPoint(p[0], p[1], p[2]);
        }

        public vtkPoints GetPoints()
        {
            return polygonPoints;
        }

        public vtkPolyData GetData()
        {
            polygonSource.Update();
            return polygonSource.GetOutput();
        }

        public TextActor GetTextActor()
        {
            return textActor;
        }

        #region IVTKActor Members
        public void InitActor()
        {
            if(windowRenderer == null)
            {
                return;
            }
            windowRenderer.AddActor(polygonActor);
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());
        }

        /// <summary>
        /// Removes the three actors and nulls the actor, source and points, so no method that uses
        /// them can be called afterwards. windowRenderer must be set.
        /// </summary>
        public void Clear()
        {
            windowRenderer.RemoveActor(polygonActor);
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());
            polygonPoints.Initialize();
            polygonActor = null;
            polygonSource = null;
            polygonPoints = null;
        }

        /// <summary>
        /// Shifts every vertex by (x, y), keeping z, in both polygonPoints and the parallel list,
        /// builds a new source from the moved points and redraws the leader line. Example: vertex
        /// (10, 5) moved by (2, -1) becomes (12, 4).
        /// </summary>
        public virtual void MoveActor(double x, double y, double z)
        {
            int pointCount = (int)polygonPoints.GetNumberOfPoints();
           
            polygonSource = vtkPolyLineSource.New();
            polygonSource.SetNumberOfPoints(pointCount);
            for (int i=0;i<pointCount;i++)
            {
                
                double[] p = polygonPoints.GetPoint(i);
                p[0] = p[0] + x;
                p[1] = p[1] + y;
                polygonSource.SetPoint(i, p[0], p[1], p[2]);
                polygonPoints.SetPoint(i, p[0], p[1], p[2]);
                m_PlygonpointsList[i] = new double[] { p[0], p[1] };
            }
            
            polygonActor.GetMapper().SetInputConnection(polygonSource.GetOutputPort());
            UpdateLinePos();

        }

        /// <summary>
        /// pickedState becomes 2 for the outline, 3 for the label and 0 otherwise, the same codes
        /// OvalToolActor uses.
        /// </summary>
        public bool IsPick(vtkProp3D t)
        {
            bool ispick = false;
            pickedState = 0;
            if(t==polygonActor)
            {
                ispick = true;
                pickedState = 2;
            }

            if(t==textActor.GetTextActor())
            {
                ispick = true;
                pickedState = 3;
            }
            
            return ispick;
        }

        public int GetVisible()
        {
            return polygonActor.GetVisibility();
        }

        #endregion

        protected override void UpdateLinePos()
        {
            double[] p1 = textActor.GetPosition();
            int i = FindClosedPoint(p1);
            // -1 means no vertex was found; the line is then left as it is.
            if (i == -1) return;
            double[] p2 = polygonPoints.GetPoint(i);
            textLine.SetPoint1(p2[0], p2[1], p2[2]);
            textLine.SetPoint2(p1[0],p1[1], p1[2]);
            textLine.Update();
            textActor.Update();
        }

        /// <summary>
        /// Builds a kd-tree over all vertices on each call and returns the index of the one closest
        /// to p.
        /// </summary>
        protected int FindClosedPoint(double[] p)
        {
            vtkKdTree kdtree = vtkKdTree.New();
            kdtree.BuildLocatorFromPoints(polygonPoints);
            double err = 10000;
            return (int)kdtree.FindClosestPoint(p[0], p[1], p[2], ref err);
        }
    }
}
