/*
 * Draws an editable rectangle in a VTK renderer as a closed polyline plus four corner handle
 * actors, with a text label and a leader line inherited from the base class. The whole shape comes
 * from two opposite corners, lowLeft and upRight: SetPoint1/SetPoint2, MovePoint and MoveActor
 * change them, and UpdateActor rewrites the outline vertices and handle positions from them.
 * InitActor must run once a renderer is set, so the actors are added and the points are bound to
 * the polydata. IsPicked records which part was hit in pointState, and MovePoint uses that state
 * to decide which corner coordinates a drag changes.
 */
using Kitware.VTK;
using Melvevan.WS.ControlLib;
using System;
using System.Linq;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// 矩形
    /// </summary>
    public class RectangleToolActor : ToolActorBase
    {
        /// <summary>
        /// The four corner handles. IsInRectangle, IsNearPoint, GetArea and the label placement
        /// read their positions, so those results reflect the corners as of the last UpdateActor or
        /// InitActor.
        /// </summary>
        protected PointActor upLeftPoint;
        protected PointActor upRightPoint;
        protected PointActor lowLeftPoint;
        protected PointActor lowRightPoint;
        protected vtkPolyData actorData;
        protected vtkActor rectangleActor;
        protected vtkPoints actorPoints;
        /// <summary>
        /// One stored corner; each of the four corners mixes its x and y with those of upRight. Its
        /// z is used for all four handles, while the outline is drawn at z 0. The code does not
        /// keep it below and left of upRight, so a drag past the opposite corner swaps their roles,
        /// which is why IsInRectangle sorts coordinates.
        /// </summary>
        protected double[] lowLeft = new double[3];
        protected double[] upRight = new double[3];
        public RectangleToolActor()
        {
            actorType = ToolActorType.Rectangle;
            InitPoint();
            actorPoints = vtkPoints.New();
            rectangleActor = vtkActor.New();
            actorData = vtkPolyData.New();
            // A single cell listing point ids 0,1,2,3,0 makes one polyline that returns to its
            // start, so the outline closes without a fifth vertex.
            vtkCellArray Lines = vtkCellArray.New();
            Lines.InsertNextCell(5);
            Lines.InsertCellPoint(0);
            Lines.InsertCellPoint(1);
            Lines.InsertCellPoint(2);
            Lines.InsertCellPoint(3);
            Lines.InsertCellPoint(0);
            actorPoints.SetDataTypeToDouble();
            // Four placeholder vertices forming a unit square; they are attached to actorData only
            // in InitActor.
            actorPoints.SetNumberOfPoints(4);
            actorPoints.SetPoint(0, 0, 0, 0);
            actorPoints.SetPoint(1, 0, 1, 0);
            actorPoints.SetPoint(2, 1, 1, 0);
            actorPoints.SetPoint(3, 1, 0, 0);
            actorData.SetLines(Lines);
            vtkPolyDataMapper rectangleMapper = vtkPolyDataMapper.New();
            rectangleMapper.SetInputData(actorData);
            rectangleMapper.Update();
            rectangleActor.SetMapper(rectangleMapper);
            rectangleActor.GetProperty().SetLineWidth(2);
            textActor.SetFontSize(12);
        }
        public vtkPolyData GetActorData()
        {
            return actorData;
        }
        public void InitActor()
        {
            // Without a renderer nothing is added and the points stay unbound, so this must be
            // called again once a renderer is assigned.
            if (windowRenderer == null)
            {
                return;
            }
            windowRenderer.AddActor(upLeftPoint.GetActor());
            windowRenderer.AddActor(upRightPoint.GetActor());
            windowRenderer.AddActor(lowLeftPoint.GetActor());
            windowRenderer.AddActor(lowRightPoint.GetActor());
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());
            windowRenderer.AddActor(rectangleActor);
            actorPoints.SetDataTypeToDouble();
            actorPoints.SetNumberOfPoints(4);
            // The handles start at the unit-square corners at z 1 and keep these positions until
            // UpdateActor copies the stored corners into them.
            lowLeftPoint.SetPosition(0, 0, 1);
            lowRightPoint.SetPosition(1, 0, 1);
            upLeftPoint.SetPosition(0, 1, 1);
            upRightPoint.SetPosition(1, 1, 1);
            // Binding the shared actorPoints here is what lets later SetPoint calls in UpdateActor
            // move the drawn lines.
            actorData.SetPoints(actorPoints);
            actorData.Modified();
        }
        public bool IsPicked(vtkProp3D p)
        {
            // The pick state is reset first, so a miss leaves pickedState, pointState and
            // pickedPoint cleared. pickedState is 3 for the label, 2 for the outline and 1 for a
            // handle; pointState numbers the handles 1 lower-left, 2 lower-right, 3 upper-right, 4
            // upper-left, which MovePoint relies on.
            bool result = false;
            pickedState = 0;
            pointState = 0;
            pickedPoint = null;
            if (p == textActor.GetTextActor())
            {
                result = true;
                pickedState = 3;
            }
            if (p == rectangleActor)
            {
                result = true;
                pickedState = 2;
            }
            if (p == lowLeftPoint.GetActor())
            {
                result = true;
                pickedPoint = (vtkActor)p;
                pickedState = 1;
                pointState = 1;
            }
            if (p == lowRightPoint.GetActor())
            {
                result = true;
                pickedPoint = (vtkActor)p;
                pickedState = 1;
                pointState = 2;
            }
            if (p == upRightPoint.GetActor())
            {
                result = true;
                pickedPoint = (vtkActor)p;
                pickedState = 1;
                pointState = 3;
            }
            if (p == upLeftPoint.GetActor())
            {
                result = true;
                pickedPoint = (vtkActor)p;
                pickedState = 1;
                pointState = 4;
            }
            return result;
        }
        public void MovePoint(double x, double y, double z)
        {
            // Each handle mixes the two stored corners, so a drag writes only the coordinates that
            // handle owns. With pointState 2 (lower-right, drawn at upRight x and lowLeft y),
            // dragging to (40, 5) sets upRight[0] = 40 and lowLeft[1] = 5. z is ignored and
            // nothing is redrawn here; UpdateActor must follow.
            switch (pointState)
            {
                case 1:
                    lowLeft[0] = x;
                    lowLeft[1] = y;
                    break;
                case 2:
                    upRight[0] = x;
                    lowLeft[1] = y;
                    break;
                case 3:
                    upRight[0] = x;
                    upRight[1] = y;
                    break;
                case 4:
                    lowLeft[0] = x;
                    upRight[1] = y;
                    break;
                default:
                    return;
            }
        }
        public void UpdateActor()
        {
            // Vertices go lower-left, lower-right, upper-right, upper-left to match the 0-1-2-3-0
            // cell, so the loop does not cross itself. All handles then take lowLeft's z, so
            // upRight[2] has no effect on the drawing.
            actorPoints.SetPoint(0, lowLeft[0], lowLeft[1], 0);
            actorPoints.SetPoint(1, upRight[0], lowLeft[1], 0);
            actorPoints.SetPoint(2, upRight[0], upRight[1], 0);
            actorPoints.SetPoint(3, lowLeft[0], upRight[1], 0);
            actorPoints.Modified();
            lowLeftPoint.SetPosition(lowLeft[0], lowLeft[1], lowLeft[2]);
            lowRightPoint.SetPosition(upRight[0], lowLeft[1], lowLeft[2]);
            upRightPoint.SetPosition(upRight[0], upRight[1], lowLeft[2]);
            upLeftPoint.SetPosition(lowLeft[0], upRight[1], lowLeft[2]);
            UpdateLinePos();
        }
        public void SetVisible(int v)
        {
            // v follows VTK's convention, 0 hidden and nonzero shown, and is applied to every
            // part, including the label and the leader line.
            rectangleActor.SetVisibility(v);
            upLeftPoint.SetVisible(v);
            upRightPoint.SetVisible(v);
            lowLeftPoint.SetVisible(v);
            lowRightPoint.SetVisible(v);
            textActor.SetVisible(v);
            textLine.SetVisible(v);
        }
        public void SetPointVisible(int v)
        {
            upLeftPoint.SetVisible(v);
            upRightPoint.SetVisible(v);
            lowLeftPoint.SetVisible(v);
            lowRightPoint.SetVisible(v);
        }
        public void SetActorVisible(int v)
        {
            rectangleActor.SetVisibility(v);
        }
        public void SetPoint1(double x, double y, double z)
        {
            lowLeft[0] = x;
            lowLeft[1] = y;
            lowLeft[2] = z;
        }
        public double[] GetPosPoint1()
        {
            // Returns the stored array itself, not a copy, so changing its elements moves the
            // corner at the next UpdateActor.
            return lowLeft;
        }
        public void SetPoint2(double x, double y, double z)
        {
            upRight[0] = x;
            upRight[1] = y;
            upRight[2] = z;
        }
        public double[] GetPosPoint2()
        {
            return upRight;
        }
        public void SetColor(double r, double g, double b)
        {
            rectangleActor.GetProperty().SetColor(r, g, b);
            upLeftPoint.SetColor(r, g, b);
            upRightPoint.SetColor(r, g, b);
            lowLeftPoint.SetColor(r, g, b);
            lowRightPoint.SetColor(r, g, b);
            textActor.SetColor(r, g, b);
            textLine.SetColor(r, g, b);
        }
        public void SetColor(double[] c)
        {
            rectangleActor.GetProperty().SetColor(c[0], c[1], c[2]);
            upLeftPoint.SetColor(c[0], c[1], c[2]);
            upRightPoint.SetColor(c[0], c[1], c[2]);
            lowLeftPoint.SetColor(c[0], c[1], c[2]);
            lowRightPoint.SetColor(c[0], c[1], c[2]);
            textActor.SetColor(c[0], c[1], c[2]);
            textLine.SetColor(c[0], c[1], c[2]);
        }
        public void SetOpacity(double d)
        {
            rectangleActor.GetProperty().SetOpacity(d);
            upLeftPoint.SetOpacity(d);
            upRightPoint.SetOpacity(d);
            lowLeftPoint.SetOpacity(d);
            lowRightPoint.SetOpacity(d);
            textActor.SetOpacity(d);
            textLine.SetOpacity(d);
        }
        public void MoveActor(double x, double y, double z)
        {
            // Both stored corners shift by the same x and y, so the size is kept; z is ignored.
            lowLeft[0] += x;
            lowLeft[1] += y;
            upRight[0] += x;
            upRight[1] += y;
            UpdateActor();
        }
        public void SetPickable(int v)
        {
            rectangleActor.SetPickable(v);
            upLeftPoint.SetPickable(v);
            upRightPoint.SetPickable(v);
            lowLeftPoint.SetPickable(v);
            lowRightPoint.SetPickable(v);
            textActor.SetPickable(v);
        }
        public void SetPickedPointPoistion(double x, double y, double z)
        {
        }
        public bool IsInRectangle(double x, double y, double z)
        {
            // Sorting makes the test work whichever way the corners were dragged. With handles at
            // (10,20), (30,20), (30,5) and (10,5), the sorted xs are 10,10,30,30 and the ys
            // 5,5,20,20; (15,10) is inside, while (10,10) on the edge gives false because the
            // comparisons are strict.
            double[] position = lowLeftPoint.GetPosition();
            double[] position2 = lowRightPoint.GetPosition();
            double[] position3 = upRightPoint.GetPosition();
            double[] position4 = upLeftPoint.GetPosition();
            double[] xs = new double[]
            {
                position[0],
                position2[0],
                position3[0],
                position4[0]
            };
            double[] ys = new double[]
            {
                position[1],
                position2[1],
                position3[1],
                position4[1]
            };
            Array.Sort(xs);
            Array.Sort(ys);
            return x > xs[0] && x < xs[3] && y > ys[0] && y < ys[3];
        }
        public bool IsNearPoint(double x, double y, double z)
        {
            bool result = false;
            double[] pos = new double[]
            {
                x,
                y,
                z
            };
            double[] position = lowLeftPoint.GetPosition();
            double[] position2 = lowRightPoint.GetPosition();
            double[] position3 = upRightPoint.GetPosition();
            double[] position4 = upLeftPoint.GetPosition();
            // True when the point is closer than 2.1 to any of the four handles, as measured by
            // VectorHelper.ComputeDistance2D; one hit is enough.
            if (VectorHelper.ComputeDistance2D(pos, position) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, position2) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, position3) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, position4) < 2.1)
            {
                result = true;
            }
            return result;
        }
        public TextActor GetTextActor()
        {
            return textActor;
        }
        public double GetArea()
        {
            // Width times height from two opposite handles, made positive and divided by 100.
            // Handles at (0,0) and (20,30) give 600 / 100 = 6.
            double[] position = lowLeftPoint.GetPosition();
            double[] position2 = upRightPoint.GetPosition();
            return Math.Abs((position2[0] - position[0]) * (position2[1] - position[1])) / 100.0;
        }
        public void UpdateTextPosition()
        {
            double[] position = upRightPoint.GetPosition();
            double[] position2 = lowLeftPoint.GetPosition();
            double[] viewUp = windowRenderer.GetActiveCamera().GetViewUp();
            // windowRenderer must be set, since its camera is read without a check. The label goes
            // 10 units beyond the largest corner x and y, or, when the view-up y is exactly -1, 10
            // units before the smallest. Corners (10,20) and (30,5) give (40,30), or (0,-5) when
            // flipped.
            double x = Math.Max(position[0], position2[0]);
            double y = Math.Max(position[1], position2[1]);
            SetTextPosition(x + 10.0, y + 10.0, position[2]);
            if (viewUp[1] == -1.0)
            {
                x = Math.Min(position[0], position2[0]);
                y = Math.Min(position[1], position2[1]);
                SetTextPosition(x - 10.0, y - 10.0, position[2]);
            }
        }
        public virtual void Clear()
        {
            // Removes the same seven actors InitActor adds; does nothing when no renderer is set.
            if (windowRenderer == null)
            {
                return;
            }
            windowRenderer.RemoveActor(upLeftPoint.GetActor());
            windowRenderer.RemoveActor(upRightPoint.GetActor());
            windowRenderer.RemoveActor(lowLeftPoint.GetActor());
            windowRenderer.RemoveActor(lowRightPoint.GetActor());
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());
            windowRenderer.RemoveActor(rectangleActor);
        }
        public int GetVisible()
        {
            // Reports only the outline's visibility, not that of the handles or the label.
            return rectangleActor.GetVisibility();
        }
        protected void InitPoint()
        {
            upLeftPoint = new PointActor();
            upRightPoint = new PointActor();
            lowLeftPoint = new PointActor();
            lowRightPoint = new PointActor();
        }
        private double[] GetNearestPoint()
        {
            // Scans the handles lower-left, lower-right, upper-right, upper-left and keeps the
            // first with the smallest 3D distance to the label, since a tie does not replace the
            // current choice.
            double[] nearest = new double[3];
            double[] position = textActor.GetPosition();
            double[] position2 = lowLeftPoint.GetPosition();
            double[] position3 = lowRightPoint.GetPosition();
            double[] position4 = upRightPoint.GetPosition();
            double[] position5 = upLeftPoint.GetPosition();
            double minDistance = VectorHelper.ComputeDistance3D(position, position2);
            nearest = position2;
            double distance = VectorHelper.ComputeDistance3D(position, position3);
            if (minDistance > distance)
            {
                nearest = position3;
                minDistance = distance;
            }
            distance = VectorHelper.ComputeDistance3D(position, position4);
            if (minDistance > distance)
            {
                nearest = position4;
                minDistance = distance;
            }
            distance = VectorHelper.ComputeDistance3D(position, position5);
            if (minDistance > distance)
            {
                nearest = position5;
            }
            return nearest;
        }
        protected override void UpdateLinePos()
        {
            // The leader line runs from the corner nearest the label to the label itself, so it
            // switches corners as the label or the rectangle moves.
            double[] nearestPoint = GetNearestPoint();
            double[] position = textActor.GetPosition();
            textLine.SetPoint1(nearestPoint[0], nearestPoint[1], nearestPoint[2]);
            textLine.SetPoint2(position[0], position[1], position[2]);
            textLine.Update();
            textActor.Update();
        }
    }

}
