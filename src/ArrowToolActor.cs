/*
 * Draws an arrow as one actor fed by a vtkAppendPolyData that merges a shaft line and two short
 * head strokes. It adds two circular markers at the shaft ends and the ToolActorBase text label
 * anchored at the first end. SetSharftPoint1 and SetSharftPoint2 only move the shaft ends, markers
 * and text. UpdateArrow then redraws the head at point 1, opening toward point 2, and MoveArrow
 * shifts everything before calling it. InitActor and Clear add and remove the actors on
 * windowRenderer, while IsPicked and IsNearPoint let callers tell which part was hit.
 */
using Kitware.VTK;
using System;

namespace Melvevan.WS.Renderer
{
  public  class ArrowToolActor:ToolActorBase
    {
        private vtkAppendPolyData actorSource;
        private vtkActor arrowActor;
        private vtkLineSource sharftLine;
        private vtkLineSource tipLine1;
        private vtkLineSource tipLine2;
        private vtkActor pointActor1;
        private vtkActor pointActor2;
        /// <summary>
        /// Unit direction from point 1 to point 2, written by Normalize and then scaled to length 6
        /// in UpdateArrow; it is state shared between those two methods.
        /// </summary>
        private double nx;
        private double ny;

        public ArrowToolActor()
        {
            actorType = ToolActorType.Arrow;
            sharftLine = vtkLineSource.New();
            sharftLine.SetPoint1(0, 0, 0);
            sharftLine.SetPoint2(1, 0, 0);
            sharftLine.Update();
            tipLine1 = vtkLineSource.New();
            tipLine1.SetPoint1(0, 0, 0);
            // These are the ends UpdateArrow would give for the initial shaft from (0,0) to (1,0):
            // length 6 turned by ±15 degrees, where 6 × 0.9659 = 5.7954 and 6 × 0.2588 = 1.5528.
            tipLine1.SetPoint2(5.7954, 1.5528, 0);
            tipLine1.Update();
            tipLine2 = vtkLineSource.New();
            tipLine2.SetPoint1(0, 0, 0);
            tipLine2.SetPoint2(5.7954, -1.5528, 0);
            tipLine2.Update();

            pointActor1 = vtkActor.New();
            pointActor2 = vtkActor.New();

            actorSource = vtkAppendPolyData.New();
            actorSource.AddInputConnection(sharftLine.GetOutputPort());
            actorSource.AddInputConnection(tipLine1.GetOutputPort());
            actorSource.AddInputConnection(tipLine2.GetOutputPort());
            arrowActor = vtkActor.New();
            arrowActor.GetProperty().SetLineWidth(2);
            var mapper = vtkPolyDataMapper.New();
            mapper.SetInputConnection(actorSource.GetOutputPort());
            arrowActor.SetMapper(mapper);
            // Markers, arrow and text start unpickable; SetPickable can turn the first three back
            // on, but it never changes the text.
            pointActor1.PickableOff();
            pointActor2.PickableOff();
            arrowActor.PickableOff();
            InitPointActor();
            textActor.SetPickable(0);
        }

        public void SetSharftPoint1(double x,double y,double z)
        {
            // The shaft is always drawn at z = 0, while the marker and the text take the given z.
            sharftLine.SetPoint1(x, y, 0);
            pointActor1.SetPosition(x, y, z);
            textActor.SetPosition(x,y,z);
        }
        public void SetSharftPoint2(double x, double y, double z)
        {
            sharftLine.SetPoint2(x, y, 0);
            pointActor2.SetPosition(x, y, z);

        }
        /// <summary>
        /// Affects the arrow and markers; the text label and leader line are left as they are.
        /// </summary>
        public void SetVisible(int b)
        {
            arrowActor.SetVisibility(b);
            pointActor1.SetVisibility(b);
            pointActor2.SetVisibility(b);
        }
        public void SetPickable(int b)
        {
            arrowActor.SetPickable(b);
            pointActor1.SetPickable(b);
            pointActor2.SetPickable(b);
        }
        public void SetOpacity(double b)
        {
            pointActor1.GetProperty().SetOpacity(b);
            pointActor2.GetProperty().SetOpacity(b); ;
        }
        public void SetColor(double r, double g, double b)
        {
            arrowActor.GetProperty().SetColor(r, g, b);
            pointActor1.GetProperty().SetColor(r, g, b);
            pointActor2.GetProperty().SetColor(r, g, b);
            textActor.SetColor(r, g, b);
        }
        /// <summary>
        /// Reads the shaft ends back from sharftLine and builds both head strokes from point 1,
        /// each 6 units long and turned 15 degrees either side of the direction to point 2.
        /// Example: shaft (0,0) to (10,0) gives direction (6,0), so the strokes end at (5.7954,
        /// 1.5528) and (5.7954, −1.5528).
        /// </summary>
        public void UpdateArrow()
        {
            sharftLine.Update();
            double[] p1 = sharftLine.GetPoint1();
            double[] p2 = sharftLine.GetPoint2();
            double nxt, nyt;
            nxt = p2[0] - p1[0];
            nyt = p2[1] - p1[1];
            // Normalize writes into the nx and ny fields; if the two points coincide both become 0,
            // so the head strokes shrink to point 1.
            Normalize(nxt, nyt);
            nx *= 6;
            ny *= 6;
            tipLine1.SetPoint1(p1[0], p1[1], p1[2]);
            // Rotates (nx, ny) by +15 degrees, with 0.9659 and 0.2588 as cosine and sine; the
            // second stroke below uses −15 degrees.
            tipLine1.SetPoint2(p1[0] + (nx * 0.9659 - ny * 0.2588), p1[1] + (0.2588 * nx + 0.9659 * ny), p1[2]);
            tipLine1.Update();
            tipLine2.SetPoint1(p1[0], p1[1], p1[2]);
            tipLine2.SetPoint2(p1[0] + (nx * 0.9659 + ny * 0.2588), p1[1] + (-0.2588 * nx + 0.9659 * ny), p1[2]);
            tipLine2.Update();
        }
        /// <summary>
        /// Offsets both shaft ends by (x, y, z) and rebuilds the head. The markers and text take
        /// the z argument itself as their depth, and the shaft is reset to z = 0.
        /// </summary>
        public void MoveArrow(double x, double y, double z)
        {
            double[] p1 = sharftLine.GetPoint1();
            double[] p2 = sharftLine.GetPoint2();
            p1[0] = p1[0] + x;
            p1[1] = p1[1] + y;
            p1[2] = p1[2] + z;
            p2[0] = p2[0] + x;
            p2[1] = p2[1] + y;
            p2[2] = p2[2] + z;
            pointActor1.SetPosition(p1[0], p1[1], z);
            pointActor2.SetPosition(p2[0], p2[1], z);
            sharftLine.SetPoint1(p1[0], p1[1], 0);
            sharftLine.SetPoint2(p2[0], p2[1], 0);
            textActor.SetPosition(p1[0], p1[1], z);
            UpdateArrow();
        }

        public void SetPointVisible(int b)
        {
            pointActor1.SetVisibility(b);
            pointActor2.SetVisibility(b);
        }
        public void InitActor()
        {
            if (windowRenderer == null)
            {
                return;
            }
            windowRenderer.AddActor(arrowActor);
            windowRenderer.AddActor(pointActor1);
            windowRenderer.AddActor(pointActor2);
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());
        }
        /// <summary>
        /// pickedState 1 means a marker, with pointState 1 or 2 for the end that was hit, and 2
        /// means the shaft and head. The text label is never tested, so picking it returns false
        /// with both states at 0.
        /// </summary>
        public bool IsPicked(vtkProp3D p)
        {
            pickedState = 0;
            pointState = 0;
            bool result = false;
            if (p == pointActor1)
            {
                pickedState = 1;
                pointState = 1;
                result = true;
            }
            if (p == pointActor2)
            {
                pickedState = 1;
                pointState = 2;
                result = true;
            }
            if (p == arrowActor)
            {
                pickedState = 2;
                pointState = 0;
                result = true;
            }
            return result;
        }
        /// <summary>
        /// True when the point is closer than 2.1 to either marker position, by
        /// VectorHelper.ComputeDistance2D. This margin is slightly wider than the 1.5 marker
        /// radius.
        /// </summary>
        public bool IsNearPoint(double x, double y, double z)
        {
            bool result = false;
            double[] pos = new double[] { x, y, z };
            double[] p1 = pointActor1.GetPosition();
            double[] p2 = pointActor2.GetPosition();
            if (VectorHelper.ComputeDistance2D(pos, p1) < 2.1)
            {
                result = true;
            }
            if (VectorHelper.ComputeDistance2D(pos, p2) < 2.1)
            {
                result = true;
            }
            return result;
        }

        public void SetColor(double[] c)
        {
            arrowActor.GetProperty().SetColor(c[0], c[1], c[2]);
            pointActor1.GetProperty().SetColor(c[0], c[1], c[2]);
            pointActor2.GetProperty().SetColor(c[0], c[1], c[2]);
            textActor.SetColor(c[0], c[1], c[2]);
        }

        /// <summary>
        /// Removes the actors without checking windowRenderer. The fields are kept, so InitActor
        /// can add the same actors again.
        /// </summary>
        public void Clear()
        {
            windowRenderer.RemoveActor(arrowActor);
            windowRenderer.RemoveActor(pointActor1);
            windowRenderer.RemoveActor(pointActor2);
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());
        }
        /// <summary>
        /// Reports the arrow actor alone. SetVisible keeps it in step with the markers, but
        /// SetPointVisible can change the markers on their own.
        /// </summary>
        public int GetVisible()
        {
            return arrowActor.GetVisibility();
        }
        /// <summary>
        /// A zero-length vector is divided by 1 instead of 0, giving (0, 0) rather than NaN.
        /// </summary>
        private void Normalize(double x, double y)
        {
            double d = Math.Sqrt(x * x + y * y);
            if (d == 0)
                d = 1;
            nx = x / d;
            ny = y / d;
        }
        /// <summary>
        /// One 36-sided polygon of radius 1.5 feeds two mappers, so both markers share the same
        /// geometry and differ only by actor position; both start hidden.
        /// </summary>
        private void InitPointActor()
        {
            vtkRegularPolygonSource pointSource = vtkRegularPolygonSource.New();
            pointSource.SetRadius(1.5);
            pointSource.SetNumberOfSides(36);
            pointSource.Update();
            var mapper1 = vtkPolyDataMapper.New();
            mapper1.SetInputConnection(pointSource.GetOutputPort());
            pointActor1.SetMapper(mapper1);
            var mapper2 = vtkPolyDataMapper.New();
            mapper2.SetInputConnection(pointSource.GetOutputPort());
            pointActor2.SetMapper(mapper2);
            pointActor1.SetVisibility(0);
            pointActor2.SetVisibility(0);
        }
    }



}
