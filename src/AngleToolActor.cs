/*
 * Draws an angle measurement as a two-segment polyline from control point 1 through the centre to
 * control point 2, with three point markers plus the text label and leader line inherited from
 * ToolActorBase. SetCenter, SetPoint1 and SetPoint2 only move the markers. The polyline is rebuilt
 * from their positions when UpdateAngle runs, which MoveActor calls itself. InitActor adds every
 * actor to windowRenderer and Clear removes them. IsPicked turns a picked prop into pickedState
 * and pointState for the caller.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
 public   class AngleToolActor:ToolActorBase
    {
        private PointActor centerPoint;
        private PointActor controlPoint1;
        private PointActor controlPoint2;
        private vtkActor angleActor;
        /// <summary>
        /// Replaced by a new source on every UpdateAngle; the one built in the constructor only
        /// gives the mapper an input until then.
        /// </summary>
        private vtkPolyLineSource actorSource;

        public AngleToolActor()
        {
            actorType = ToolActorType.Angle;
            centerPoint = new PointActor();
            controlPoint1 = new PointActor();
            controlPoint2 = new PointActor();
            angleActor = vtkActor.New();
            actorSource = vtkPolyLineSource.New();
            // Three points at the origin give a degenerate line, so the mapper has valid input
            // before any point is placed.
            actorSource.SetNumberOfPoints(3);
            actorSource.SetPoint(0, 0, 0, 0);
            actorSource.SetPoint(1, 0, 0, 0);
            actorSource.SetPoint(2, 0, 0, 0);
            actorSource.Update();
            var mapper = vtkPolyDataMapper.New();
            mapper.SetInputConnection(actorSource.GetOutputPort());
            angleActor.SetMapper(mapper);
            angleActor.GetProperty().SetLineWidth(2);
            // Only the centre marker starts visible; SetVisible shows the arms and text, and
            // SetPointVisible shows the other markers.
            controlPoint1.SetVisible(0);
            controlPoint2.SetVisible(0);
            angleActor.SetVisibility(0);
        }

        /// <summary>
        /// Does nothing until windowRenderer is set.
        /// </summary>
        public void InitActor()
        {
            if (windowRenderer == null)
            {
                return;
            }
            windowRenderer.AddActor(centerPoint.GetActor());
            windowRenderer.AddActor(controlPoint1.GetActor());
            windowRenderer.AddActor(controlPoint2.GetActor());
            windowRenderer.AddActor(angleActor);
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());

        }
        public void SetColor(double r, double g, double b)
        {
            centerPoint.SetColor(r, g, b);
            controlPoint1.SetColor(r, g, b);
            controlPoint2.SetColor(r, g, b);
            angleActor.GetProperty().SetColor(r, g, b);
            textActor.SetColor(r, g, b);
            textLine.SetColor(r, g, b);
        }
        /// <summary>
        /// Reads entries 0, 1 and 2 as red, green and blue, so the array needs at least three; any
        /// further entries are ignored.
        /// </summary>
        public void SetColor(double[] c)
        {
            centerPoint.SetColor(c[0], c[1], c[2]);
            controlPoint1.SetColor(c[0], c[1], c[2]);
            controlPoint2.SetColor(c[0], c[1], c[2]);
            angleActor.GetProperty().SetColor(c[0], c[1], c[2]);
            textActor.SetColor(c[0], c[1], c[2]);
            textLine.SetColor(c[0], c[1], c[2]);

        }
        public void SetPoint1(double x, double y, double z)
        {
            controlPoint1.SetPosition(x, y, z);
        }
        public void SetPoint2(double x, double y, double z)
        {
            controlPoint2.SetPosition(x, y, z);

        }
        public void SetCenter(double x,double y,double z)
        {
            centerPoint.SetPosition(x, y, z); ;
        }
        public  double GetAngle()
        {
            // Only x and y are made relative to the centre, so z plays no part in the angle.
            // Example: centre (10,10), point 1 (20,10) and point 2 (10,30) give the vectors (10,0)
            // and (0,20), which go to VectorHelper.ComputeAbsoluteAngle2D.
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] center = centerPoint.GetPosition();
            p1[0] = p1[0] - center[0];
            p1[1] = p1[1] - center[1];
            p2[0] = p2[0] - center[0];
            p2[1] = p2[1] - center[1];
            return VectorHelper.ComputeAbsoluteAngle2D(p1, p2);
            
        }
        /// <summary>
        /// Rebuilds the polyline from the markers' current positions, plugs it into the existing
        /// mapper and then moves the leader line. Call it after SetCenter, SetPoint1 or SetPoint2
        /// so the drawn arms follow the markers.
        /// </summary>
        public void UpdateAngle()
        {
            actorSource = vtkPolyLineSource.New();
            actorSource.SetNumberOfPoints(3);
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] center = centerPoint.GetPosition();
            // Each vertex is drawn one unit lower in z than its marker, so the line sits at a
            // different depth from the markers.
            actorSource.SetPoint(0, p1[0], p1[1], p1[2] - 1);
            actorSource.SetPoint(1, center[0], center[1], center[2] - 1);
            actorSource.SetPoint(2, p2[0], p2[1], p2[2] - 1);
            actorSource.Update();
            angleActor.GetMapper().SetInputConnection(actorSource.GetOutputPort());
            UpdateLinePos();


        }
        /// <summary>
        /// Shifts all three markers by the offset through VectorHelper.Add2D, writes the results
        /// back and rebuilds the arms, so no separate UpdateAngle call is needed.
        /// </summary>
        public void MoveActor(double x,double y,double z)
        {
            double[] offset = new double[] { x, y, z };
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] center = centerPoint.GetPosition();
            VectorHelper.Add2D(ref p1, offset);
            VectorHelper.Add2D(ref p2, offset);
            VectorHelper.Add2D(ref center, offset);
            controlPoint1.SetPosition(p1[0],p1[1],p1[2]);
            controlPoint2.SetPosition(p2[0], p2[1], p2[2]);
            centerPoint.SetPosition(center[0], center[1], center[2]);
            UpdateAngle();
        }
        /// <summary>
        /// Covers the arms, text and leader line only; the markers are switched through
        /// SetPointVisible.
        /// </summary>
        public void SetVisible(int v)
        {
            angleActor.SetVisibility(v);
            textActor.SetVisible(v);
            textLine.SetVisible(v);

        }
        public void SetPointVisible(int v)
        {
            controlPoint1.SetVisible(v);
            controlPoint2.SetVisible(v);
            centerPoint.SetVisible(v);
        }
        public void SetPickable(int v)
        {
            angleActor.SetPickable(v);
            textActor.SetPickable(v);
            controlPoint1.SetPickable(v);
            controlPoint2.SetPickable(v);
            centerPoint.SetPickable(v);
        }
        /// <summary>
        /// Both states are reset to 0 first, so a miss returns false with both at 0. pickedState 1
        /// means a marker, with pointState 1, 2 or 3 for point 1, point 2 or the centre. 2 means
        /// the arms, and 3 means the text with pointState left at 0. Every test runs even after a
        /// match, so a later match overwrites an earlier one.
        /// </summary>
        public bool IsPicked(vtkProp3D p)
        {
            pickedState = 0;
            pointState = 0;
            bool result = false;
            if(p== controlPoint1.GetActor())
            {
                pickedState = 1;
                pointState = 1;
                result = true;
            }
            if (p == controlPoint2.GetActor())
            {
                pickedState = 1;
                pointState = 2;
                result = true;
            }
            if (p == centerPoint.GetActor())
            {
                pickedState = 1;
                pointState = 3;
                result = true;
            }
            if (p == angleActor)
            {
                pickedState = 2;
                pointState = 0;
                result = true;
            }
            if (p== textActor.GetTextActor())
            {
                pickedState = 3 ;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Unlike InitActor, this does not check windowRenderer. Afterwards every field except
        /// centerPoint is null, so other methods on this instance fail with a null reference.
        /// </summary>
        public void Clear()
        {
            windowRenderer.RemoveActor(centerPoint.GetActor());
            windowRenderer.RemoveActor(controlPoint1.GetActor());
            windowRenderer.RemoveActor(controlPoint2.GetActor());
            windowRenderer.RemoveActor(angleActor);
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());
            controlPoint1 = null;
            controlPoint2 = null;
            angleActor = null;
            textActor = null;
            textLine = null;
        }

        /// <summary>
        /// Runs the leader from the centre's x and y to the text position, using the text's z at
        /// both ends.
        /// </summary>
        protected override void UpdateLinePos()
        {
            double[] center = centerPoint.GetPosition();
            double[] tp = textActor.GetPosition();
            textLine.SetPoint1(center[0], center[1], tp[2]);
            textLine.SetPoint2(tp[0], tp[1], tp[2]);
            textLine.Update();
            textActor.Update();
        }
    }
}
