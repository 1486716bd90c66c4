/*
 * Draws a thick line between two endpoints, with a small circular handle at each end, as an
 * interactive line in a 2D view. Endpoints live in a two-point vtkPoints that SetPoint1,
 * SetPoint2, MovePoint1 and MovePoint2 write. UpdateLine copies them into the line source and
 * caches integer copies for GetPoint_start and GetPoint_end. A whole-line drag uses SetTransPos1
 * at its start, SetTransPos2 with each new position, then UpdatePos to apply the difference.
 * InitActor adds all three actors to the renderer held by the base class.
 */
using Kitware.VTK;
using System;

namespace Melvevan.WS.Renderer
{
    public class MirrorLineActor : ToolActorBase
    {

       
        /// <summary>
        /// Line actor; it is unpickable after construction, and SetVisible, SetOpacity,
        /// SetLineWidth, SetPickable and SetPosition act on it alone, not on the handles.
        /// </summary>
        private vtkActor MirrorlineActor;

        private vtkLineSource MirrorlineSource;

        /// <summary>
        /// The two endpoints at indexes 0 and 1; the drawn line follows them only after UpdateLine.
        /// </summary>
        private vtkPoints Points;

        private vtkActor controlPoint1;

        private vtkActor controlPoint2;

        private vtkRegularPolygonSource pointSource;

        private vtkPolyDataMapper lineMapper;

        public int lineState { get; set; }

        public int moveState { get; set; }


        /// <summary>
        /// Drag anchor in world x, y; UpdatePos moves it to the end position after each step, so
        /// successive calls apply incremental offsets.
        /// </summary>
        private double[] startInteractionPos = new double[2];

        private double[] endINteractionPos = new double[2];

        /// <summary>
        /// Integer copies of the endpoints refreshed by UpdateLine; the getters return these arrays
        /// themselves.
        /// </summary>
        private int[] startpoint = new int[2];

        private int[] endpoint = new int[2];

        
        /// <summary>
        /// Both source endpoints start at the origin, so the line has zero length until points are
        /// set; the handles built by InitPoint start hidden.
        /// </summary>
        public MirrorLineActor()
        {
            this.MirrorlineActor = vtkActor.New();
            this.MirrorlineSource = vtkLineSource.New();
            this.Points = vtkPoints.New();

            this.Points.SetNumberOfPoints(2);

            this.controlPoint1 = vtkActor.New();
            this.controlPoint2 = vtkActor.New();

            this.lineMapper = vtkPolyDataMapper.New();

            this.MirrorlineSource.SetPoint1(0, 0, 0);
            this.MirrorlineSource.SetPoint2(0, 0, 0);
            this.lineMapper.SetInputConnection(this.MirrorlineSource.GetOutputPort());

            this.MirrorlineActor.SetMapper(this.lineMapper);
            this.MirrorlineActor.GetProperty().SetLineWidth(3f);

            this.MirrorlineActor.PickableOff();
            this.InitPoint();
        }

        public void InitPoint()
        {
            // A 36-sided polygon of radius 2 approximates a filled circle centred just above z =
            // 0. Both handles draw the same polygon output through separate mappers and are placed
            // with SetPosition.
            this.pointSource = vtkRegularPolygonSource.New();
            this.pointSource.SetNumberOfSides(36);
            this.pointSource.SetRadius(2);
            this.pointSource.SetCenter(0, 0, 0.1);
            this.pointSource.Update();

            vtkPolyDataMapper mapper = vtkPolyDataMapper.New();
            mapper.SetInputData(this.pointSource.GetOutput());
            mapper.Update();
            this.controlPoint1.SetMapper(mapper);

            vtkPolyDataMapper mapper2 = vtkPolyDataMapper.New();
            mapper2.SetInputData(this.pointSource.GetOutput());
            mapper2.Update();
            this.controlPoint2.SetMapper(mapper2);

            this.controlPoint1.SetVisibility(0);
            this.controlPoint2.SetVisibility(0);
        }

        /// <summary>
        /// Takes {x1, y1, x2, y2} and steps the length L from (x1, y1) along the angle atan(|K|) of
        /// slope K: leftward when K is negative, rightward otherwise, always toward larger y. It
        /// then draws from that point to (x2, y2). For {0, 4, 3, 0}, K = -4/3 and L = 5, so L·cos =
        /// 3 and L·sin = 4 before truncation to int, giving a start near (-3, 8). Only the line
        /// source is written; Points, the handles and the cached endpoints are unchanged.
        /// </summary>
        public void InitMirrorLine(int[] point)
        {
            double K = (point[1] - point[3]) / (double)(point[0] - point[2]);
            double L = Math.Sqrt((point[1] - point[3]) * (point[1] - point[3]) + (point[0] - point[2]) * (point[0] - point[2]));
            int p_x = 0;
            int p_y = 0;
            if (K < 0)
            {
                p_x = point[0] - (int)(L * Math.Cos(Math.Atan(Math.Abs(K))));
                p_y = point[1] + (int)(L * Math.Sin(Math.Atan(Math.Abs(K))));
            }
            else
            {
                p_x = point[0] + (int)(L * Math.Cos(Math.Atan(K)));
                p_y = point[1] + (int)(L * Math.Sin(Math.Atan(K)));
            }
            this.MirrorlineSource.SetPoint1(p_x,p_y, 0);
            this.MirrorlineSource.SetPoint2(point[2], point[3], 0);
            this.MirrorlineSource.Update();
        }

        public void UpdatePos()
        {
            // Start (10, 10) and end (13, 8) shift both endpoints and handles by (3, -2); the
            // start then becomes (13, 8), so a repeat call with the same end moves nothing.
            double x_offset = endINteractionPos[0] - startInteractionPos[0];
            double y_offset = endINteractionPos[1] - startInteractionPos[1];

            double[] point1 = this.Points.GetPoint(0);
            double[] point2 = this.Points.GetPoint(1);
            point1[0] = point1[0] + x_offset;
            point1[1] = point1[1] + y_offset;
            point2[0] = point2[0] + x_offset;
            point2[1] = point2[1] + y_offset;
            Points.SetPoint(0, point1[0], point1[1], point1[2]);
            Points.SetPoint(1, point2[0], point2[1], point2[2]);

            this.controlPoint1.SetPosition(point1[0], point1[1], point1[2]);
            this.controlPoint2.SetPosition(point2[0], point2[1], point2[2]);

            UpdateLine();
            SetTransPos1(endINteractionPos[0], endINteractionPos[1]);
        }

        public void UpdateLine()
        {
            this.MirrorlineSource.SetPoint1(this.Points.GetPoint(0)[0], this.Points.GetPoint(0)[1], this.Points.GetPoint(0)[2]);
            this.MirrorlineSource.SetPoint2(this.Points.GetPoint(1)[0], this.Points.GetPoint(1)[1], this.Points.GetPoint(1)[2]);
            startpoint[0] = (int)this.Points.GetPoint(0)[0];
            startpoint[1] = (int)this.Points.GetPoint(0)[1];
            endpoint[0] = (int)this.Points.GetPoint(1)[0];
            endpoint[1] = (int)this.Points.GetPoint(1)[1];
            this.MirrorlineSource.Update();
        }

        public void MovePoint1(double x, double y, double z)
        {
            // The endpoint is stored one unit above z and its handle five units above, keeping the
            // handle drawn over the line; this overrides SetPoint1's own handle placement.
            this.SetPoint1(x, y, z + 1);
            this.controlPoint1.SetPosition(x, y, z + 5);
            UpdateLine();
        }

        public void MovePoint2(double x, double y, double z)
        {
            this.SetPoint2(x, y, z + 1);
            this.controlPoint2.SetPosition(x, y, z + 5);
            UpdateLine();
        }

        /// <summary>
        /// Requires the base class renderer to be set first; with none it adds nothing.
        /// </summary>
        public void InitActor()
        {
            if (windowRenderer == null)
                return;
            windowRenderer.AddActor(this.MirrorlineActor);
            windowRenderer.AddActor(this.controlPoint1);
            windowRenderer.AddActor(this.controlPoint2);
        }

        /// <summary>
        /// Colours the line and both handles together.
        /// </summary>
        public void SetColor(double r, double g, double b)
        {
            this.MirrorlineActor.GetProperty().SetColor(r, g, b);
            this.controlPoint1.GetProperty().SetColor(r, g, b);
            this.controlPoint2.GetProperty().SetColor(r, g, b);
        }

        public void SetLineWidth(int width)
        {
            this.MirrorlineActor.GetProperty().SetLineWidth(width);
        }

        public void SetOpacity(double a)
        {
            this.MirrorlineActor.GetProperty().SetOpacity(a);
        }

        public void SetPointVisible(int b)
        {
            this.controlPoint1.SetVisibility(b);
            this.controlPoint2.SetVisibility(b);
        }

        public void SetVisible(int b)
        {
            this.MirrorlineActor.SetVisibility(b);
        }

        public vtkActor GetMirrorLineActor()
        {
            return this.MirrorlineActor;
        }

        public void SetPosition(double x, double y, double z)
        {
            this.MirrorlineActor.SetPosition(x, y, z);
        }

        public void SetPickable(int b)
        {
            this.MirrorlineActor.SetPickable(b);
        }

        /// <summary>
        /// Moves only the stored endpoint and its handle; UpdateLine is needed to redraw the line.
        /// </summary>
        public void SetPoint1(double x, double y, double z)
        {
            Points.SetPoint(0, x, y, z);
            this.controlPoint1.SetPosition(x, y, z);
        }

        public void SetPoint2(double x, double y, double z)
        {
            Points.SetPoint(1, x, y, z);
            this.controlPoint2.SetPosition(x, y, z);
        }

        /// <summary>
        /// Values are as of the last UpdateLine, truncated toward zero.
        /// </summary>
        public int[] GetPoint_start()
        {
            return startpoint;
        }
        public int[] GetPoint_end()
        {
            return endpoint;
        }

        public void SetTransPos1(double x, double y)
        {
            this.startInteractionPos[0] = x;
            this.startInteractionPos[1] = y;
        }

        public void SetTransPos2(double x, double y)
        {
            this.endINteractionPos[0] = x;
            this.endINteractionPos[1] = y;
        }

        public void SetMoveState(int b)
        {
            this.moveState = b;
        }

        public int GetMoveState()
        {
            return this.moveState;
        }

        public vtkActor GetPoint1()
        {
            return this.controlPoint1;
        }

        public vtkActor GetPoint2()
        {
            return this.controlPoint2;
        }


        /// <summary>
        /// Applies one transform to the line and both handles so they stay aligned.
        /// </summary>
        public void SetUserTransform(vtkLinearTransform transform)
        {
            this.MirrorlineActor.SetUserTransform(transform);
            this.controlPoint1.SetUserTransform(transform);
            this.controlPoint2.SetUserTransform(transform);
        }
    }
}
