/*
 * Draws an editable ellipse on a VTK renderer from two stored opposite corners, lowLeft and
 * upRight. UpdateActor places eight disk handles at the corners and edge midpoints of that box,
 * rebuilds a 125-point outline around the origin and moves the outline actor to the box centre.
 * Editing works in a fixed order: IsPicked records which handle or part was hit in pointState and
 * pickedState, MovePoint or MoveActor edits the corners, and UpdateActor redraws. A label with a
 * leader line anchored to the nearest edge-midpoint handle, GetArea and GetRadius report the size.
 * windowRenderer must be set before InitActor or Clear has any effect.
 */
using Kitware.VTK;
using System;
using Kitware.mummy.Runtime;

namespace Melvevan.WS.Renderer
{
    public class OvalToolActor : ToolActorBase
    {
        /// <summary>
        /// Corner handles; IsPicked maps them to pointState 7 (upLeft), 5 (upRight), 1 (lowLeft)
        /// and 3 (lowRight), and MovePoint edits the matching corner coordinates.
        /// </summary>
        protected PointActor upLeftPoint;
        protected PointActor upRightPoint;
        protected PointActor lowLeftPoint;
        protected PointActor lowRightPoint;

        /// <summary>
        /// Edge-midpoint handles, pointState 2 (bottom), 6 (top), 8 (left) and 4 (right); dragging
        /// one changes a single coordinate. The label's leader line also anchors to whichever of
        /// these is nearest the label.
        /// </summary>
        protected PointActor bottomMidPoint;
        protected PointActor topMidPoint;
        protected PointActor leftMidPoint;
        protected PointActor rightMidPoint;


        /// <summary>
        /// CalculateOvalPoints replaces this source with a new instance on every UpdateOval, so the
        /// mapper has to be reconnected each time, as UpdateOval does.
        /// </summary>
        protected vtkPolyLineSource ovalSource;
        protected vtkActor ovalActor;
        /// <summary>
        /// Half-width in [0] and half-height in [1], written by CalculateOvalPoints; both stay 0
        /// until the first UpdateOval.
        /// </summary>
        private double[] OvalRadius = new double[2];
        /// <summary>
        /// Two opposite corners of the bounding box in world coordinates. Nothing keeps lowLeft
        /// below and left of upRight: dragging a handle past the other corner swaps them, and the
        /// Abs in UpdateOval keeps the outline correct. Only lowLeft[2] is used as the handles' z.
        /// </summary>
        protected double[] lowLeft = new double[3];
        protected double[] upRight = new double[3];

        public OvalToolActor()
        {
           
            // Sized to 125 points to match indices 0 to 124 filled by CalculateOvalPoints; this
            // first instance only feeds the mapper until UpdateOval swaps in a new one.
            ovalSource = vtkPolyLineSource.New();
            ovalSource.SetNumberOfPoints(125);
            ovalActor = vtkActor.New();
            // Handles must exist before any other method runs, since SetColor, IsPicked and
            // UpdateActor dereference all eight.
            InitPoint();
            vtkPolyDataMapper ovalMapper = vtkPolyDataMapper.New();
            ovalMapper.SetInputConnection(ovalSource.GetOutputPort());
            ovalActor.SetMapper(ovalMapper);
            ovalActor.GetProperty().SetLineWidth(2);
            actorType = ToolActorType.Oval;
            // The leader line from label to outline is dotted and 1 pixel wide, against the
            // 2-pixel outline.
            textLine.SetLineModeToDotLine();
            textLine.SetLineWidth(1);
            textActor.SetFontSize(12);
           
        }

        /// <summary>
        /// Adds the eight handles, the outline, the label and its leader line to windowRenderer;
        /// does nothing while windowRenderer is null, so assign it first. Clear removes the same
        /// eleven actors.
        /// </summary>
        public void InitActor()
        {
            if(windowRenderer==null)
            {
                return;
            }
            windowRenderer.AddActor(upLeftPoint.GetActor());
            windowRenderer.AddActor(upRightPoint.GetActor());
            windowRenderer.AddActor(lowLeftPoint.GetActor());
            windowRenderer.AddActor(lowRightPoint.GetActor());

            windowRenderer.AddActor(bottomMidPoint.GetActor());
            windowRenderer.AddActor(topMidPoint.GetActor());
            windowRenderer.AddActor(leftMidPoint.GetActor());
            windowRenderer.AddActor(rightMidPoint.GetActor());

            windowRenderer.AddActor(ovalActor);
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());
        }

        public double GetArea()
        {
            // 0.78539815 is about π/4, and π/4 times width times height is the area of the ellipse
            // inside the box. Width and height are read from the midpoint handles, so UpdateActor
            // must have run. Example: width 20, height 10 gives 157.08, then 1.57, rounded to 1.6.
            double area = 0.78539815* (rightMidPoint.GetPosition()[0] - leftMidPoint.GetPosition()[0]) * (topMidPoint.GetPosition()[1] - bottomMidPoint.GetPosition()[1]);
            // Abs makes the result independent of which corner is which; it is then divided by 100
            // and rounded to one decimal.
            area =Math.Round(Math.Abs(area) / 100, 1);
            return area;
        }

        public double[] GetRadius()
        {
            // Returns the field array itself, so the caller sees its values change on the next
            // UpdateOval.
            return OvalRadius;
        }

        public TextActor GetTextActor()
        {
            return textActor;
        }

        public LineActor GetTextLine()
        {
            return textLine;
        }


        /// <summary>
        /// Sets a corner without redrawing; call UpdateActor afterwards to move the handles and
        /// outline.
        /// </summary>
        public void SetLowLeft(double x, double y, double z)
        {
            lowLeft[0] = x;
            lowLeft[1] = y;
            lowLeft[2] = z;
        }

        public void SetUpRight(double x, double y, double z)
        {
            upRight[0] = x;
            upRight[1] = y;
            upRight[2] = z;
        }

        /// <summary>
        /// Translates the whole box by (x, y); z is ignored. Example: lowLeft (0,0) and upRight
        /// (40,20) moved by (5,-3) become (5,-3) and (45,17), then UpdateActor redraws everything
        /// there.
        /// </summary>
        public void MoveActor(double x, double y, double z)
        {
            lowLeft[0] = lowLeft[0] + x;
            lowLeft[1] = lowLeft[1] + y;
            upRight[0] = upRight[0] + x;
            upRight[1] = upRight[1] + y;
            UpdateActor();
        }

        /// <summary>
        /// Moves the handle chosen by the last IsPicked call to the absolute point (x, y); z is
        /// ignored. Only the corner arrays change, so the caller must call UpdateActor to see the
        /// result. pointState 0, or any other value outside 1 to 8, leaves the box as it is.
        /// </summary>
        public void MovePoint(double x, double y, double z)
        {
  
            switch (pointState)
            {
                // A corner handle sets both coordinates of its own corner. For lowRight (3) and
                // upLeft (7) that is the x of one stored corner and the y of the other; lowRight,
                // for example, sets upRight[0] and lowLeft[1].
                case 1:
                    lowLeft[0] = x;
                    lowLeft[1] = y;
                    break;
                // A midpoint handle changes one coordinate, so the opposite edge stays put: bottom
                // (2) moves the lower edge, right (4) the right edge, top (6) the upper edge and
                // left (8) the left edge.
                case 2:
                    lowLeft[1] = y;
                    break;
                case 3:
                    upRight[0] = x;
                    lowLeft[1] = y;
                    break;
                case 4:
                    upRight[0] = x;
                    break;
                case 5:
                    upRight[0] = x;
                    upRight[1] = y;
                    break;
                case 6:
                    upRight[1] = y;
                    break;
                case 7:
                    lowLeft[0] = x;
                    upRight[1] = y;
                    break;
                case 8:
                    lowLeft[0] = x;
                    break;

                default:
                    break;

            }

           
        }

        /// <summary>
        /// Applies one color to the outline, label, leader line and all eight handles; the array
        /// overload below does the same.
        /// </summary>
        public void SetColor(double r, double g, double b)
        {
            ovalActor.GetProperty().SetColor(r, g, b);
            textActor.SetColor(r, g, b);
            textLine.SetColor(r, g, b);
            upLeftPoint.SetColor(r, g, b);
            upRightPoint.SetColor(r, g, b);
            lowLeftPoint.SetColor(r, g, b);
            lowRightPoint.SetColor(r, g, b);

            bottomMidPoint.SetColor(r, g, b);
            topMidPoint.SetColor(r, g, b);
            leftMidPoint.SetColor(r, g, b);
            rightMidPoint.SetColor(r, g, b);

        }

        /// <summary>
        /// p must hold at least three components, read as red, green and blue.
        /// </summary>
        public void SetColor(double[] p)
        {
            ovalActor.GetProperty().SetColor(p[0], p[1], p[2]);
            textActor.SetColor(p[0], p[1], p[2]);
            textLine.SetColor(p[0], p[1], p[2]);
            upLeftPoint.SetColor(p[0], p[1], p[2]);
            upRightPoint.SetColor(p[0], p[1], p[2]);
            lowLeftPoint.SetColor(p[0], p[1], p[2]);
            lowRightPoint.SetColor(p[0], p[1], p[2]);

            bottomMidPoint.SetColor(p[0], p[1], p[2]);
            topMidPoint.SetColor(p[0], p[1], p[2]);
            leftMidPoint.SetColor(p[0], p[1], p[2]);
            rightMidPoint.SetColor(p[0], p[1], p[2]);
        }

        /// <summary>
        /// Classifies a picked prop: pickedState 1 for a handle, with pointState 1 to 8 telling
        /// MovePoint which one, 2 for the outline and 3 for the label. Both states are reset to 0
        /// first, so a miss returns false and clears any earlier selection.
        /// </summary>
        public bool IsPicked(vtkProp3D p)
        {
            bool ispicked = false;
            pickedState = 0;
            pointState = 0;
            if (p == lowLeftPoint.GetActor())
            {
                pickedState = 1;
                pointState = 1;
                ispicked = true;
            }
            if (p == bottomMidPoint.GetActor())
            {
                pickedState = 1;
                pointState = 2;
                ispicked = true;
            }
            if (p == lowRightPoint.GetActor())
            {
                pickedState = 1;
                pointState = 3;
                ispicked = true;
            }
            if (p == rightMidPoint.GetActor())
            {
                pickedState = 1;
                pointState = 4;
                ispicked = true;
            }
            if (p == upRightPoint.GetActor())
            {
                pickedState = 1;
                pointState = 5;
                ispicked = true;
            }
            if (p == topMidPoint.GetActor())
            {
                pickedState = 1;
                pointState = 6;
                ispicked = true;
            }
            if (p == upLeftPoint.GetActor())
            {
                pickedState = 1;
                pointState = 7;
                ispicked = true;
            }
            if (p == leftMidPoint.GetActor())
            {
                pickedState = 1;
                pointState = 8;
                ispicked = true;
            }
            // Hitting the outline selects the whole shape; pointState 0 makes a following
            // MovePoint do nothing.
            if (p == ovalActor)
            {
                pickedState = 2;
                pointState = 0;
                ispicked = true;
            }
            // The label actor is a vtkProp3D too, so a press on the label matches here.
            if (p == textActor.GetTextActor())
            {
                pickedState = 3;
                pointState = 0;
                ispicked = true;
            }
            return ispicked;
        }

        /// <summary>
        /// Flags follow VTK's int convention, 0 hidden and nonzero shown. Outline, label and leader
        /// line switch together, separately from the handles, which SetPointVisible toggles.
        /// </summary>
        public void SetOvalVisible(int b)
        {
            ovalActor.SetVisibility(b);
            textLine.SetVisible(b);
            textActor.SetVisible(b);
        }
        public void SetPointVisible(int b)
        {
           upLeftPoint.SetVisible(b);
            upRightPoint.SetVisible(b);
            lowLeftPoint.SetVisible(b);
            lowRightPoint.SetVisible(b);

            bottomMidPoint.SetVisible(b);
            topMidPoint.SetVisible(b);
            leftMidPoint.SetVisible(b);
            rightMidPoint.SetVisible(b);
        }

        /// <summary>
        /// Recomputes all handle positions from lowLeft and upRight. Example: lowLeft (0,0) and
        /// upRight (40,20) put the corners at (0,0), (40,0), (0,20) and (40,20), and the midpoints
        /// at (20,0), (20,20), (0,10) and (40,10).
        /// </summary>
        public void UpdateActor()
        {
            double midxpos = (lowLeft[0] + upRight[0]) / 2.0;
            double midypos = (lowLeft[1] + upRight[1]) / 2.0;


            lowLeftPoint.SetPosition(lowLeft[0], lowLeft[1], lowLeft[2]);
            bottomMidPoint.SetPosition(midxpos, lowLeft[1], lowLeft[2]);
            lowRightPoint.SetPosition(upRight[0], lowLeft[1], lowLeft[2]);

            leftMidPoint.SetPosition(lowLeft[0], midypos, lowLeft[2]);
            rightMidPoint.SetPosition(upRight[0], midypos, lowLeft[2]);

            upLeftPoint.SetPosition(lowLeft[0], upRight[1], lowLeft[2]);
            topMidPoint.SetPosition(midxpos, upRight[1], lowLeft[2]);
            upRightPoint.SetPosition(upRight[0], upRight[1], lowLeft[2]);

            // The handles are positioned before UpdateLinePos because the leader line anchors to
            // the nearest midpoint handle's current position.
            UpdateOval();
            UpdateLinePos();
            // The outline points are built around the origin, so the actor is moved to the box
            // centre; its own z is kept.
            ovalActor.SetPosition(midxpos, midypos, ovalActor.GetPosition()[2]);
          
        }
        /// <summary>
        /// Public entry to the protected UpdateLinePos, for callers that move only the label.
        /// </summary>
        public void UpdataLine()
        {
            UpdateLinePos();
        }

     

        public void UpdateOval()
        {   
            // Width and height use Abs, so the outline is the same whichever way the corners are
            // ordered.
            double y = Math.Abs(upRight[1] - lowLeft[1]);
            double x = Math.Abs(upRight[0] - lowLeft[0]);
            CalculateOvalPoints(x, y);
   
            // CalculateOvalPoints created a new source, so the mapper must be pointed at its
            // output port, or it would keep drawing the previous outline.
            ovalActor.GetMapper().SetInputConnection(ovalSource.GetOutputPort());
            ovalActor.Modified();
        }

        /// <summary>
        /// Returns the outline in world coordinates as a new polyline: each of the 125
        /// origin-centred points is shifted by the box centre, with z forced to 0. The source
        /// output does not include the actor's position, which is why the offset is added by hand.
        /// </summary>
        public vtkPolyData GetActorData()
        {
            double midxpos = (lowLeft[0] + upRight[0]) / 2.0;
            double midypos = (lowLeft[1] + upRight[1]) / 2.0;

            vtkPoints points = vtkPoints.New();
            vtkPoints outlinePoints = ovalSource.GetOutput().GetPoints();
            int pointCount = (int)outlinePoints.GetNumberOfPoints();
            for(int i=0;i<pointCount;i++)
            {
                double[] p = outlinePoints.GetPoint(i);
                points.InsertNextPoint(p[0]+midxpos,p[1]+midypos,0);
            }

            vtkPolyLineSource source = vtkPolyLineSource.New();
            source.SetPoints(points);
            source.Update();
            return source.GetOutput();
        }


        /// <summary>
        /// Removes the eleven actors InitActor added and returns at once when windowRenderer is
        /// null. The fields are kept, so InitActor can add the same actors again.
        /// </summary>
        public void Clear()
        {
            if(windowRenderer==null)
            {
                return;
            }
            windowRenderer.RemoveActor(upLeftPoint.GetActor());
            windowRenderer.RemoveActor(upRightPoint.GetActor());
            windowRenderer.RemoveActor(lowLeftPoint.GetActor());
            windowRenderer.RemoveActor(lowRightPoint.GetActor());

            windowRenderer.RemoveActor(bottomMidPoint.GetActor());
            windowRenderer.RemoveActor(topMidPoint.GetActor());
            windowRenderer.RemoveActor(leftMidPoint.GetActor());
            windowRenderer.RemoveActor(rightMidPoint.GetActor());

            windowRenderer.RemoveActor(ovalActor);
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());
        }


        /// <summary>
        /// Sets pickability on the handles, the label and the outline; the leader line is not
        /// included and keeps whatever it had.
        /// </summary>
        public void SetPickable(int v)
        {
            upLeftPoint.SetPickable(v);
            upRightPoint.SetPickable(v);
            lowLeftPoint.SetPickable(v);
            lowRightPoint.SetPickable(v);

            bottomMidPoint.SetPickable(v);
            topMidPoint.SetPickable(v);
            leftMidPoint.SetPickable(v);
            rightMidPoint.SetPickable(v);

            textActor.SetPickable(v);

            ovalActor.SetPickable(v);
        }

        /// <summary>
        /// True when (x, y) lies within 2.1, as measured by VectorHelper.ComputeDistance2D, of any
        /// of the eight handle positions; 2.1 is just above the radius 2 the handles are built
        /// with. Every handle is checked, with no early exit.
        /// </summary>
        public bool IsNearPoint(double x, double y, double z)
        {
            double[] pos = { x, y, z };
            bool result = false;
            double[] p1 = lowLeftPoint.GetPosition();
            double[] p2 = lowRightPoint.GetPosition();
            double[] p3 = upRightPoint.GetPosition();
            double[] p4 = upLeftPoint.GetPosition();
            double[] p5 = leftMidPoint.GetPosition();
            double[] p6 = rightMidPoint.GetPosition();
            double[] p7 = topMidPoint.GetPosition();
            double[] p8 = bottomMidPoint.GetPosition();

            if(VectorHelper.ComputeDistance2D(pos,p1)<2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p2) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p3) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p4) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p5) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p6) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p7) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p8) < 2.1)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reports the outline's visibility only; handle visibility is set separately.
        /// </summary>
        public int GetVisible()
        {
            return ovalActor.GetVisibility();
        }

        /// <summary>
        /// Redraws the leader line from the midpoint handle nearest the label to the label's
        /// position.
        /// </summary>
        protected override void UpdateLinePos()
        {
            double[] p1 = GetNearestPoint();
            double[] tp = textActor.GetPosition();
            // A label at exactly (0,0) counts as not placed yet, and the line is left unchanged.
            if (tp[0] == 0 && tp[1] == 0)
            {
                return;
            }
            textLine.SetPoint1(p1[0], p1[1], p1[2]);
            textLine.SetPoint2(tp[0], tp[1], tp[2]);
            textLine.Update();
            textActor.Update();
        }

        /// <summary>
        /// Creates the eight handles with PointActor defaults, a radius-2 disk at the origin;
        /// UpdateActor positions them later.
        /// </summary>
        protected void InitPoint()
        {
            upLeftPoint = new PointActor();
            upRightPoint = new PointActor();
            lowLeftPoint = new PointActor();
            lowRightPoint = new PointActor();
            topMidPoint = new PointActor();
            bottomMidPoint = new PointActor();
            leftMidPoint = new PointActor();
            rightMidPoint = new PointActor();
        }

        /// <summary>
        /// Builds a closed 125-point outline of an ellipse centred at the origin with full width l
        /// and height s, stores the half axes in OvalRadius and returns that array. Index 0 is the
        /// top (0, r1), 1 to 30 the upper-right quarter, 31 the right end, 32 to 61 lower right, 62
        /// the bottom, 63 to 92 lower left, 93 the left end, 94 to 123 upper left, and 124 the top
        /// again.
        /// </summary>
        protected double[] CalculateOvalPoints(double l, double s)
        {
            // A fresh source on every call; UpdateOval reconnects the mapper to it.
            ovalSource = vtkPolyLineSource.New();
            ovalSource.SetNumberOfPoints(125);
            double r1 = s / 2.0;
            double r2 = l / 2.0;
            OvalRadius[0] = r2;
            OvalRadius[1] = r1;
            vtkPoints points = vtkPoints.New();
            // Thirty samples of the upper-right quarter: x steps by r2/31 and y = r1·sqrt(1 −
            // (i/31)²), which lies on the ellipse. Example: width 62 and height 20 give r2 31 and
            // r1 10; i = 1 yields (1, about 9.995).
            for (int i = 1; i < 31; i++)
            {
                double x = (r2 / 31) * i;
                double y = Math.Sqrt(r1 * r1 - r1 / 31 * i * (r1 / 31 * i));
                points.InsertNextPoint(x, y, 0);
            }
            ovalSource.SetPoint(0, 0, r1, 0);
            for (int i = 0; i < 30; i++)
            {
                double[] p = points.GetPoint(i);
                ovalSource.SetPoint(i + 1, p[0], p[1], 0);
            }
            ovalSource.SetPoint(31, r2, 0, 0);
            // The other quarters reuse the same samples with mirrored signs; walking indices 29
            // down to 0 here and in the last loop keeps consecutive points next to each other
            // along the curve.
            for (int i = 0; i < 30; i++)
            {
                double[] p = points.GetPoint(29 - i);
                ovalSource.SetPoint(i + 32, p[0], -p[1], 0);
            }
            ovalSource.SetPoint(62, 0, -r1, 0);

            for (int i = 0; i < 30; i++)
            {
                double[] p = points.GetPoint(i);
                ovalSource.SetPoint(i + 63, -p[0], -p[1], 0);
            }
            ovalSource.SetPoint(93, -r2, 0, 0);

            for (int i = 0; i < 30; i++)
            {
                double[] p = points.GetPoint(29 - i);
                ovalSource.SetPoint(i + 94, -p[0], p[1], 0);
            }

            // Repeating the top point closes the polyline without a separate closing segment.
            ovalSource.SetPoint(124, 0, r1, 0);
            ovalSource.Update();
            return OvalRadius;
        }

        /// <summary>
        /// Picks the midpoint handle with the smallest VectorHelper.ComputeAngle2D value against
        /// the label position; a tie keeps the earlier handle, in left, right, top, bottom order.
        /// </summary>
        private double[] GetClosedPoint()
        {
            double[] p = textActor.GetPosition();
            double[] p1 = leftMidPoint.GetPosition();
            double[] p2 = rightMidPoint.GetPosition();
            double[] p3 = topMidPoint.GetPosition();
            double[] p4 = bottomMidPoint.GetPosition();

            double a1 = VectorHelper.ComputeAngle2D(p, p1);
            double a2 = VectorHelper.ComputeAngle2D(p, p2);
            if (a1 > a2)
            {
                p1 = p2;
                a1 = a2;
            }

            a2 = VectorHelper.ComputeAngle2D(p, p3);
            if (a1 > a2)
            {
                p1 = p3;
                a1 = a2;
            }

            a2 = VectorHelper.ComputeAngle2D(p, p4);
            if (a1 > a2)
            {
                p1 = p4;
            }

            return p1;
          
        }


        /// <summary>
        /// Returns the midpoint handle closest to the label by VectorHelper.ComputeDistance3D,
        /// comparing left, right, top and bottom in that order; the strict comparison means a tie
        /// keeps the earlier one.
        /// </summary>
        private double[] GetNearestPoint()
        {
            double[] nearest=new double[3];
            double[] p = textActor.GetPosition();
            double[] p1 = leftMidPoint.GetPosition();
            double[] p2 = rightMidPoint.GetPosition();
            double[] p3 = topMidPoint.GetPosition();
            double[] p4 = bottomMidPoint.GetPosition();

            double minDistance = VectorHelper.ComputeDistance3D(p, p1);
            nearest = p1;
          
            double distance = VectorHelper.ComputeDistance3D(p, p2);
            if(minDistance>distance)
            {
                nearest = p2;
                minDistance = distance;
            }

            distance = VectorHelper.ComputeDistance3D(p, p3);
            if (minDistance > distance)
            {
                nearest = p3;
                minDistance = distance;
            }

            distance = VectorHelper.ComputeDistance3D(p, p4);
            if (minDistance > distance)
            {
                nearest = p4;
            }

            return nearest;
        }
    }
}
