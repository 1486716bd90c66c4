/*
 * Models a two-point measurement: two control points, a line between them, and a label with a
 * leader line inherited from ToolActorBase. All parts start hidden, and InitActor adds them to the
 * renderer when one is set. IsPicked turns a picked prop into pickedState and pointState for the
 * tool to act on. MoveActor and UpdateActor rebuild the line from the control points, and
 * UpdateLinePos redraws the leader from the line's midpoint to the label.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class LineToolActor : ToolActorBase
    {
        private PointActor controlPoint1;
        private PointActor controlPoint2;
        private LineActor lineActor;

        public LineToolActor()
        {
            actorType = ToolActorType.Line;

            controlPoint1 = new PointActor();
            controlPoint2 = new PointActor();
            lineActor = new LineActor();

            controlPoint1.SetVisible(0);
            controlPoint2.SetVisible(0);
            lineActor.SetVisible(0);
        }

        /// <summary>
        /// Does nothing while windowRenderer is null, so the renderer has to be set before this
        /// call for the actors to appear.
        /// </summary>
        public void InitActor()
        {
            if(windowRenderer != null)
            {
                windowRenderer.AddActor(controlPoint1.GetActor());
                windowRenderer.AddActor(controlPoint2.GetActor());
                windowRenderer.AddActor(lineActor.GetActor());
                windowRenderer.AddActor(textActor.GetTextActor());
                windowRenderer.AddActor(textLine.GetActor());
            }
        }

        public void SetPointVisible(int b)
        {
            controlPoint1.SetVisible(b);
            controlPoint2.SetVisible(b);
        }

        public void SetLineVisible(int b)
        {
            lineActor.SetVisible(b);
        }

        /// <summary>
        /// Sets the visibility of the points and the line, but not of the label or the leader line.
        /// </summary>
        public void SetVisible(int b)
        {
            SetPointVisible(b);
            SetLineVisible(b);
        }

        public void  SetColor(double r,double g,double b)
        {
            lineActor.SetColor(r,g,b);
            textActor.SetColor(r, g, b);
            textLine.SetColor(r, g, b);

            controlPoint1.SetColor(r, g, b);
            controlPoint2.SetColor(r, g, b);
        }

        public void SetColor(double[] p)
        {
            lineActor.SetColor(p[0], p[1], p[2]);
            textActor.SetColor(p[0], p[1], p[2]);
            textLine.SetColor(p[0], p[1], p[2]);

            controlPoint1.SetColor(p[0], p[1], p[2]);
            controlPoint2.SetColor(p[0], p[1], p[2]);
        }

        public void SetPickable(int b)
        {
            lineActor.SetPickable(b);
            controlPoint1.SetPickable(b);
            controlPoint2.SetPickable(b);
        }

        /// <summary>
        /// Both states are reset to 0 first, so a miss returns false with state 0. A control point
        /// gives pickedState 1 with pointState 1 or 2, the line gives 2 and the label gives 3.
        /// </summary>
        public bool IsPicked(vtkProp3D p)
        {
            bool result = false;
            pickedState = 0;
            pointState = 0;

            if (p == controlPoint1.GetActor())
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
            if (p == lineActor.GetActor())
            {
                pickedState = 2;
                pointState = 0;
                result = true;
            }
            if (p == textActor.GetTextActor())
            {
                pickedState = 3;
                pointState = 0;
                result = true;
            }

            return result;
        }

        public double GetLength()
        {
            double[] p1, p2;

            p1 = controlPoint1.GetPosition();
            p2 = controlPoint2.GetPosition();

            return VectorHelper.ComputeDistance2D(p1, p2);
        }

        public void SetPoint1(double x, double y, double z)
        {
            controlPoint1.SetPosition(x, y, z);
        }

        public void SetPoint2(double x, double y, double z)
        {
            controlPoint2.SetPosition(x, y, z);
        }

        /// <summary>
        /// x and y are offsets, but z is the absolute height given to both control points, while
        /// the line itself stays at z 0. For example, MoveActor(1, 2, 3) moves a point at (4, 5, 0)
        /// to (5, 7, 3). The leader line is then redrawn.
        /// </summary>
        public void MoveActor(double x, double y, double z)
        {
            double[] p1 = controlPoint1.GetPosition();
            controlPoint1.SetPosition(p1[0] + x, p1[1] + y, z);
            lineActor.SetPoint1(p1[0] + x, p1[1] + y, 0.0);

            double[] p2 = controlPoint2.GetPosition();
            controlPoint2.SetPosition(p2[0] + x, p2[1] + y, z);
            lineActor.SetPoint2(p2[0] + x, p2[1] + y, 0.0);

            lineActor.Update();

            UpdateLinePos();
        }

        /// <summary>
        /// SetPoint1 and SetPoint2 move only the control points, so call this afterwards to rebuild
        /// the line at z 0.
        /// </summary>
        public void UpdateActor()
        {
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            lineActor.SetPoint1(p1[0], p1[1], 0.0);
            lineActor.SetPoint2(p2[0], p2[1], 0.0);
            lineActor.Update();
        }

        public void Clear()
        {
            if(windowRenderer != null)
            {
                windowRenderer.RemoveActor(controlPoint1.GetActor());
                windowRenderer.RemoveActor(controlPoint2.GetActor());
                windowRenderer.RemoveActor(lineActor.GetActor());
                windowRenderer.RemoveActor(textActor.GetTextActor());
                windowRenderer.RemoveActor(textLine.GetActor());
            }
        }

        /// <summary>
        /// Returns true when the given position lies within 2.1 of either control point, using the
        /// 2D distance.
        /// </summary>
        public bool IsNearPoint(double x, double y, double z)
        {
            bool result = false;
            double[] pos = { x, y, z };
            double[] p1 = { 0, 0, 0 };
            double[] p2 = { 0, 0, 0 };

            p1 = controlPoint1.GetPosition();
            p2 = controlPoint2.GetPosition();

            if(VectorHelper.ComputeDistance2D(pos,p1) < 2.1)
            {
                result = true;
            }

            if(VectorHelper.ComputeDistance2D(pos,p2) < 2.1)
            {
                result = true;
            }

            return result;

        }

        /// <summary>
        /// Reports only the line actor's visibility.
        /// </summary>
        public int GetVisible()
        {
            return lineActor.GetActor().GetVisibility();
        }

        /// <summary>
        /// The leader runs from the midpoint of the control points to the label, with both ends at
        /// the label's z. For example, points (0,0) and (10,4) put its start at (5,2).
        /// </summary>
        protected override void UpdateLinePos()
        {
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] tp = textActor.GetPosition();
            p1[0] = (p1[0] + p2[0]) / 2;
            p1[1] = (p1[1] + p2[1]) / 2;
            textLine.SetPoint1(p1[0], p1[1], tp[2]);
            textLine.SetPoint2(tp[0], tp[1], tp[2]);
            textLine.Update();
            textActor.Update();

        }
    }
}
