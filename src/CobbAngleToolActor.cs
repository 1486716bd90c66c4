/*
 * Draws a Cobb-angle measurement in a VTK scene. A polyline runs from control point 1 through the
 * center point to control point 2, a dotted line runs from point 1 to point 3, and the inherited
 * text label is joined to the center by a leader line. Callers place the points with SetPoint1/2/3
 * and SetCenter, then call UpdateCobbAngle (or UpdataCobbAnglePos) to rebuild the geometry;
 * MoveActor shifts all four points and then rebuilds. IsPicked turns a picked prop into
 * pickedState/pointState values for the caller's interaction logic. InitActor needs windowRenderer
 * set first, and after Clear has nulled several fields, any method that touches those fields
 * throws.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class CobbAngleToolActor : ToolActorBase
    {
        /// <summary>
        /// angleActor draws the actorSource polyline, which forms the two arms of the angle;
        /// lineActor draws lineSource as separate dots.
        /// </summary>
        private vtkActor angleActor;
        private vtkActor lineActor;
        private vtkPolyLineSource actorSource;
        private vtkLineSource lineSource;

        private PointActor centerPoint;//标记cobb角的中心点
        private PointActor controlPoint1;//选定的第一条线
        private PointActor controlPoint2;//选定的第二条线
        /// <summary>
        /// The end of the dotted line that starts at point 1, usually placed by
        /// CalculateAndSetPoint3.
        /// </summary>
        private PointActor controlPoint3;

        /// <summary>
        /// Builds both pipelines with placeholder geometry. The three control points and the angle
        /// start hidden, while centerPoint and lineActor keep their default visibility.
        /// </summary>
        public CobbAngleToolActor() : base()
        {
            angleActor = vtkActor.New();
            lineActor = vtkActor.New();
            centerPoint = new PointActor();
            controlPoint1 = new PointActor();
            controlPoint2 = new PointActor();
            controlPoint3 = new PointActor();
            actorSource = vtkPolyLineSource.New();
            lineSource = vtkLineSource.New();

            // Puts all three polyline vertices at the origin so the mapper has valid data before
            // any point is placed.
            actorSource.SetNumberOfPoints(3);
            actorSource.SetPoint(0, 0, 0, 0);
            actorSource.SetPoint(1, 0, 0, 0);
            actorSource.SetPoint(2, 0, 0, 0);
            actorSource.Update();

            var angleMapper = vtkPolyDataMapper.New();
            angleMapper.SetInputConnection(actorSource.GetOutputPort());

            angleActor.SetMapper(angleMapper);
            angleActor.GetProperty().SetLineWidth(2f);
            controlPoint1.SetVisible(0);
            controlPoint2.SetVisible(0);
            controlPoint3.SetVisible(0);
            angleActor.SetVisibility(0);

            //设置线性的长度
            lineSource.SetPoint1(0, 0, 0);
            lineSource.SetPoint2(0, 0, 0);
            // A vtkLineSource with resolution N yields N+1 points, so this segment would render as
            // 6 dots. UpdateCobbAngle later replaces it with resolution 30, which gives 31 dots.
            lineSource.SetResolution(5);
            lineSource.Update();

            //绘制棱角线性
            var lineMapper = vtkPolyDataMapper.New();
            lineMapper.SetInputConnection(lineSource.GetOutputPort());
            lineActor.SetMapper(lineMapper);
            lineActor.GetProperty().SetPointSize(2.0f);
            // Drawing only the vertices, at size 2, is what makes this line look dotted rather
            // than solid.
            lineActor.GetProperty().SetRepresentationToPoints();

        }

        /// <summary>
        /// Does nothing until windowRenderer is set. The center point and points 1 and 2 are added
        /// here; point 3 is never added, so showing it has no effect unless it is added elsewhere.
        /// </summary>
        public void InitActor()
        {
            if (windowRenderer == null) return;
            windowRenderer.AddActor(centerPoint.GetActor());
            windowRenderer.AddActor(controlPoint1.GetActor());
            windowRenderer.AddActor(controlPoint2.GetActor());

            windowRenderer.AddActor(angleActor);
            windowRenderer.AddActor(lineActor);

            // textActor and textLine come from the base class and are registered in the same
            // renderer.
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());
        }

        /// <summary>
        /// Applies one RGB triple, in VTK's 0–1 range, to every visible part, including the
        /// inherited label and leader.
        /// </summary>
        public void SetColor(double r, double g, double b)
        {
            textActor.SetColor(r, g, b);
            textLine.SetColor(r, g, b);
            angleActor.GetProperty().SetColor(r, g, b);
            lineActor.GetProperty().SetColor(r, g, b);
            centerPoint.SetColor(r, g, b);
            controlPoint1.SetColor(r, g, b);
            controlPoint2.SetColor(r, g, b);
            controlPoint3.SetColor(r, g, b);
        }

        /// <summary>
        /// lineActor and textLine are not changed here.
        /// </summary>
        public void SetPickable(int v)
        {
            angleActor.SetPickable(v);
            textActor.SetPickable(v);
            controlPoint1.SetPickable(v);
            controlPoint2.SetPickable(v);
            controlPoint3.SetPickable(v);
            centerPoint.SetPickable(v);
        }

        /// <summary>
        /// Both states are reset on every call. pickedState is 1 for a point, with pointState 1, 2
        /// or 3 for the control points and 4 for the center; it is 2 for the angle polyline and 3
        /// for the label, which leaves pointState at 0. Any other prop, including lineActor,
        /// returns false with both states at 0.
        /// </summary>
        public bool IsPicked(vtkProp3D p)
        {
            pickedState = 0;
            pointState = 0;
            bool ret = false;
            if (p == controlPoint1.GetActor())
            {
                pickedState = 1;
                pointState = 1;
                ret = true;
            }
            if (p == controlPoint2.GetActor())
            {
                pickedState = 1;
                pointState = 2;
                ret = true;
            }
            if (p == controlPoint3.GetActor())
            {
                pickedState = 1;
                pointState = 3;
                ret = true;
            }
            if(p == centerPoint.GetActor())
            {
                pickedState = 1;
                pointState = 4;
                ret = true;
            }
            if (p == angleActor)
            {
                pickedState = 2;
                pointState = 0;
                ret = true;
            }
            if (p == textActor.GetTextActor())
            {
                pickedState = 3;
                ret = true;
            }
            return ret;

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
        /// Only moves the marker. The dotted line follows it only after UpdateCobbAngle rebuilds
        /// lineSource from the new position.
        /// </summary>
        public void SetPoint3(double x, double y, double z)
        {
            controlPoint3.SetPosition(x, y, z);
            lineSource.Update();
        }

        public void SetCenter(double x, double y, double z)
        {
            centerPoint.SetPosition(x, y, z);
        }

        /// <summary>
        /// 更新角度信息，角度的数值信息
        /// </summary>
        public void UpdataCobbAnglePos()
        {
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] p3 = controlPoint3.GetPosition();
            double[] center = centerPoint.GetPosition();

            // Every vertex is offset by -1 in z from its marker. UpdateCobbAngle uses the same
            // offset.
            actorSource.SetPoint(0, p1[0], p1[1], p1[2]-1);
            actorSource.SetPoint(1, center[0], center[1], center[2]-1);
            actorSource.SetPoint(2, p2[0], p2[1], p2[2]-1);
            actorSource.SetPoint(3, p3[0], p3[1], p3[2]-1);
            actorSource.Update();
            // Reattaches the mapper to actorSource's output so the edited points are drawn.
            angleActor.GetMapper().SetInputConnection(actorSource.GetOutputPort());
            UpdateLinePos();

        }
        /// <summary>
        /// 整体平移测量工具
        /// </summary>
        public void MoveActor(double x, double y, double z)
        {
            double[] offset = new double[3] { x, y, z };
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] p3 = controlPoint3.GetPosition();
            double[] center = centerPoint.GetPosition();

            VectorHelper.Add2D(ref p1, offset);
            VectorHelper.Add2D(ref p2, offset);
            VectorHelper.Add2D(ref p3, offset);
            VectorHelper.Add2D(ref center, offset);


            controlPoint1.SetPosition(p1[0], p1[1], p1[2]);
            controlPoint2.SetPosition(p2[0], p2[1], p2[2]);
            controlPoint3.SetPosition(p3[0], p3[1], p3[2]);
            centerPoint.SetPosition(center[0], center[1], center[2]);

            UpdateCobbAngle();
        }

        /// <summary>
        /// 更新cobb角的显示
        /// </summary>
        public void UpdateCobbAngle()
        {
            // Builds fresh sources on each call and replaces the fields, so later edits go to the
            // new objects. The mappers are rewired at each step to show them.
            actorSource = vtkPolyLineSource.New();
            actorSource.SetNumberOfPoints(3);
            double[] p1 = controlPoint1.GetPosition();
            double[] p2 = controlPoint2.GetPosition();
            double[] p3 = controlPoint3.GetPosition();
            double[] center = centerPoint.GetPosition();

            actorSource.SetPoint(0, p1[0], p1[1], p1[2]-1);
            actorSource.SetPoint(1, center[0],center[1],center[2]-1);
            actorSource.SetPoint(2, p2[0], p2[1], p2[2]-1);
            actorSource.Update();
            angleActor.GetMapper().SetInputConnection(actorSource.GetOutputPort());

            lineSource = vtkLineSource.New();
            // The dotted segment from point 1 to point 3 uses resolution 30, which gives 31 dots.
            lineSource.SetPoint1(p1[0], p1[1], p1[2]-1);
            lineSource.SetPoint2(p3[0], p3[1], p3[2]-1);
            lineSource.SetResolution(30);
            lineSource.Update();
            lineActor.GetMapper().SetInputConnection(lineSource.GetOutputPort());

            UpdateLinePos();
        }

        /// <summary>
        /// Draws the leader from the center point's x and y to the text position. Both ends use the
        /// text's z, so the line lies in the label's plane.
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
        /// <summary>
        /// 清空测量工具所需的资源
        /// </summary>
        public void Clear()
        {
            // Unlike InitActor, this has no check for a null windowRenderer. After it runs, the
            // nulled fields make SetColor, IsPicked, UpdateCobbAngle and similar calls throw.
            windowRenderer.RemoveActor(centerPoint.GetActor());
            windowRenderer.RemoveActor(controlPoint1.GetActor());
            windowRenderer.RemoveActor(controlPoint2.GetActor());
            windowRenderer.RemoveActor(controlPoint3.GetActor());
            windowRenderer.RemoveActor(angleActor);
            windowRenderer.RemoveActor(lineActor);
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());

            controlPoint1 = null;
            controlPoint2 = null;
            controlPoint3 = null;
            angleActor = null;
            textActor = null;
            textLine = null;
        }

        /// <summary>
        /// 获取中点坐标
        /// </summary>
        /// <returns></returns>
        public double[] GetCenterPoint1AndPointCenter()
        {
            // Averages x and y of point 1 and the center and keeps point 1's z. For example, p1
            // (0,0,5) and center (10,4,2) give (5,2,5).
            return new double[] { (this.controlPoint1.GetPosition()[0] + this.centerPoint.GetPosition()[0]) / 2, (this.controlPoint1.GetPosition()[1] + this.centerPoint.GetPosition()[1]) / 2, this.controlPoint1.GetPosition()[2] };
        }

        /// <summary>
        /// 计算并设置点3
        /// </summary>
        /// <param name="Point"></param>
        public void CalculateAndSetPoint3(double[] Point)
        {
            double[] point3 = new double[3];
            var point2 = this.controlPoint2.GetPosition();
            point3[0] = Point[0] * 2 - point2[0];
            point3[1] = Point[1] * 2 - point2[1];
            point3[2] = Point[2];
            this.SetPoint3(point3[0], point3[1], point3[2]);
        }

        /// <summary>
        /// 获取角度数值
        /// </summary>
        /// <returns></returns>
        public double GetAngle()
        {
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
        /// 设置测量点是否可见
        /// </summary>
        /// <param name="b"></param>
        public void SetPointVisible(int b)
        {
            controlPoint1.SetVisible(b);
            controlPoint2.SetVisible(b);
            controlPoint3.SetVisible(b);
            centerPoint.SetVisible(b);
        }

        /// <summary>
        /// 设置角度是否可见
        /// </summary>
        /// <param name="b"></param>
        public void SetAngleVisible(int b)
        {
            angleActor.SetVisibility(b);
            lineActor.SetVisibility(b);
            textActor.SetVisible(b);
            textLine.SetVisible(b);
        }
    }
}
