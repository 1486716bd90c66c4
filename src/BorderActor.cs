/*
 * Draws an editable rectangular frame in a VTK renderer as four line actors plus four corner
 * actors, and lets callers move it, drag its sides, rotate it and hit-test points against it.
 * SetLowLeft and SetUpRight record two opposite corners, SetRenderer supplies the renderer, and
 * BuildRectangle lays out an axis-aligned frame, attaches mappers and adds the actors. From then
 * on the positions of the four corner actors are the working state. MoveRectangle, the side drags,
 * the rotations and IsInRectangle read those positions back, change them where needed and rewrite
 * the endpoints of the four reused line sources. Rotations and side drags work in the x-y plane
 * about the midpoint of corners 1 and 3, and pointState tells RotateByPoint which corner is being
 * dragged.
 */
using System;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// Corners are numbered 1 lower-left, 2 lower-right, 3 upper-right and 4 upper-left. The sides
    /// join them as left 1–4, bottom 1–2, right 2–3 and top 3–4, and each method that rebuilds the
    /// sides keeps that pairing.
    /// </summary>
    public class BorderActor
    {
        /// <summary>
        /// Each source feeds the mapper that BuildRectangle attaches to the matching line actor.
        /// Later edits only set new endpoints and call Update, so the drawn side follows without
        /// building a new pipeline.
        /// </summary>
        vtkLineSource rightLineSource;
        vtkLineSource leftLineSource;
        vtkLineSource bottomLineSource;
        vtkLineSource topLineSource;

        vtkActor rightLineActor;
        vtkActor leftLineActor;
        vtkActor bottomLineActor;
        vtkActor topLineActor;

        /// <summary>
        /// This class gives these actors no mapper. Their positions carry the four corner
        /// coordinates, and moves, drags, rotations and hit tests read them back with GetPosition.
        /// </summary>
        vtkActor pointActor1;
        vtkActor pointActor2;
        vtkActor pointActor3;
        vtkActor pointActor4;

        /// <summary>
        /// BuildRectangle and RemoveActor dereference this renderer, so SetRenderer has to run
        /// before either of them.
        /// </summary>
        vtkRenderer imageRenderer;
        public int actorState { get; set; }
        /// <summary>
        /// Read only by RotateByPoint. 0 means no corner is being dragged, and 1 to 4 select the
        /// corner with that number.
        /// </summary>
        public int pointState { get; set; }

        /// <summary>
        /// lowLeft and upRight seed the corners in BuildRectangle and InitRectangle. lowLeft[2]
        /// also fixes the z of the lines in the rotations and in UpdateRectangle.
        /// </summary>
        double[] lowLeft = new double[3];
        double[] upRight = new double[3];
        double[] endPos = new double[3];
        double[] begPos = new double[3];

        /// <summary>
        /// Only creates the VTK objects. No geometry, mapper or renderer is attached until
        /// BuildRectangle runs.
        /// </summary>
        public BorderActor()
        {
            rightLineSource = vtkLineSource.New();
            leftLineSource = vtkLineSource.New();
            bottomLineSource = vtkLineSource.New();
            topLineSource = vtkLineSource.New();

            rightLineActor = vtkActor.New();
            leftLineActor = vtkActor.New();
            bottomLineActor = vtkActor.New();
            topLineActor = vtkActor.New();

            pointActor1 = vtkActor.New();
            pointActor2 = vtkActor.New();
            pointActor3 = vtkActor.New();
            pointActor4 = vtkActor.New();
        }

        //下左点
        public void SetLowLeft(double x, double y, double z)
        {
            lowLeft[0] = x;
            lowLeft[1] = y;
            lowLeft[2] = z;
        }

        //上右点
        public void SetUpRight(double x, double y, double z)
        {
            upRight[0] = x;
            upRight[1] = y;
            upRight[2] = z;
        }

        //由下左点和上右点构建矩形
        public void BuildRectangle()
        {
            // The left side runs straight up from lowLeft at lowLeft's own x, and the bottom runs
            // straight across at lowLeft's y, so the frame built here is axis-aligned. Any tilt
            // comes later, from the rotation methods.
            leftLineSource.SetPoint1(lowLeft[0], lowLeft[1], lowLeft[2]);
            leftLineSource.SetPoint2(lowLeft[0], upRight[1], lowLeft[2]);
            leftLineSource.Update();
            // Corner markers are placed one unit above lowLeft's z here. InitRectangle and the
            // rotations place them five units above instead.
            pointActor1.SetPosition(lowLeft[0], lowLeft[1], lowLeft[2] + 1);

            // A new mapper is created and connected on each call and replaces the actor's previous
            // one. The line source itself is reused.
            vtkPolyDataMapper leftLineMapper = vtkPolyDataMapper.New();
            leftLineMapper.SetInputConnection(leftLineSource.GetOutputPort());
            leftLineActor.SetMapper(leftLineMapper);
            leftLineActor.GetProperty().SetLineWidth(3);
            leftLineActor.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);

            bottomLineSource.SetPoint1(lowLeft[0], lowLeft[1], lowLeft[2]);
            bottomLineSource.SetPoint2(upRight[0], lowLeft[1], lowLeft[2]);
            bottomLineSource.Update();
            pointActor2.SetPosition(upRight[0], lowLeft[1], lowLeft[2] + 1);

            vtkPolyDataMapper bottomLineMapper = vtkPolyDataMapper.New();
            bottomLineMapper.SetInputConnection(bottomLineSource.GetOutputPort());
            bottomLineActor.SetMapper(bottomLineMapper);
            bottomLineActor.GetProperty().SetLineWidth(3);
            bottomLineActor.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);


            // The right side takes the z of its lower end from lowLeft and the z of its upper end
            // from upRight, and the top side uses upRight's z. If the two stored z values differ,
            // the frame is not flat.
            rightLineSource.SetPoint1(upRight[0], lowLeft[1], lowLeft[2]);
            rightLineSource.SetPoint2(upRight[0], upRight[1], upRight[2]);
            rightLineSource.Update();
            rightLineActor.GetProperty().SetLineWidth(3);
            rightLineActor.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);
            vtkPolyDataMapper rightLineMapper = vtkPolyDataMapper.New();
            rightLineMapper.SetInputConnection(rightLineSource.GetOutputPort());
            rightLineActor.SetMapper(rightLineMapper);

            pointActor3.SetPosition(upRight[0], upRight[1], upRight[2] + 1);

            topLineSource.SetPoint1(upRight[0], upRight[1], upRight[2]);
            topLineSource.SetPoint2(lowLeft[0], upRight[1], upRight[2]);
            topLineSource.Update();

            vtkPolyDataMapper topLineMapper = vtkPolyDataMapper.New();
            topLineMapper.SetInputConnection(topLineSource.GetOutputPort());
            topLineMapper.Update();
            topLineActor.SetMapper(topLineMapper);
            topLineActor.GetProperty().SetLineWidth(3);
            topLineActor.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);

            pointActor4.SetPosition(lowLeft[0], upRight[1], lowLeft[2] + 1);
            // All four corner actors get the same colour as the four sides.
            pointActor1.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);
            pointActor2.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);
            pointActor3.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);
            pointActor4.GetProperty().SetColor(0.5294117647058824, 0.807843137254902, 0.9803921568627451);


            // HasViewProp returns 0 for a prop the renderer does not hold. These guards let
            // BuildRectangle run repeatedly without adding an actor twice, and they re-add actors
            // after RemoveActor.
            if (imageRenderer.HasViewProp(pointActor1) == 0)
            {
                imageRenderer.AddActor(pointActor1);
            }

            if (imageRenderer.HasViewProp(pointActor2) == 0)
            {
                imageRenderer.AddActor(pointActor2);
            }

            if (imageRenderer.HasViewProp(pointActor3) == 0)
            {
                imageRenderer.AddActor(pointActor3);
            }

            if (imageRenderer.HasViewProp(pointActor4) == 0)
            {
                imageRenderer.AddActor(pointActor4);
            }

            if (imageRenderer.HasViewProp(topLineActor) == 0)
            {
                imageRenderer.AddActor(topLineActor);
            }

            if (imageRenderer.HasViewProp(bottomLineActor) == 0)
            {
                imageRenderer.AddActor(bottomLineActor);
            }

            if (imageRenderer.HasViewProp(leftLineActor) == 0)
            {
                imageRenderer.AddActor(leftLineActor);
            }

            if (imageRenderer.HasViewProp(rightLineActor) == 0)
            {
                imageRenderer.AddActor(rightLineActor);
            }
        }

        //左
        public vtkActor GetLeftLine()
        {
            // Returns the actor object itself, so changes the caller makes to it show up in this
            // frame.
            return leftLineActor;
        }

        //右
        public vtkActor GetRightLine()
        {
            return rightLineActor;
        }

        //上
        public vtkActor GetTopLine()
        {
            return topLineActor;
        }

        //下
        public vtkActor GetBottomLine()
        {
            return bottomLineActor;
        }

        //下左点
        public vtkActor GetLowLeftPoint()
        {
            return pointActor1;
        }

        //下右点
        public vtkActor GetLowRightPoint()
        {
            return pointActor2;
        }

        //上右点
        public vtkActor GetUpRightPoint()
        {
            return pointActor3;
        }

        //上左点
        public vtkActor GetUpLeftPoint()
        {
            return pointActor4;
        }

        /// <summary>
        /// Places the corners from lowLeft and upRight five units above the stored z. It then calls
        /// MoveRectangle with a zero offset only to rebuild the four line endpoints from those
        /// corners. MoveRectangle gives the lines the corners' own z, so here the lines sit at the
        /// markers' height. No mappers are made and nothing is added to the renderer.
        /// </summary>
        public void  InitRectangle()
        {
            pointActor1.SetPosition(lowLeft[0], lowLeft[1], lowLeft[2] + 5);
            pointActor2.SetPosition(upRight[0], lowLeft[1], lowLeft[2] + 5);
            pointActor3.SetPosition(upRight[0], upRight[1], upRight[2] + 5);
            pointActor4.SetPosition(lowLeft[0], upRight[1], lowLeft[2] + 5);
            MoveRectangle(0.0, 0.0, 0.0);
        }

        public void SetRenderer(vtkRenderer rr)
        {
            imageRenderer = rr;
        }

        /// <summary>
        /// b uses VTK's int flag convention: 0 hides the actors and nonzero shows them. Only the
        /// corner actors change here, and SetVisible handles the four sides.
        /// </summary>
        public void SetPointVisible(int b)
        {
            pointActor1.SetVisibility(b);
            pointActor2.SetVisibility(b);
            pointActor3.SetVisibility(b);
            pointActor4.SetVisibility(b);
        }
        public void SetVisible(int b)
        {
            rightLineActor.SetVisibility(b);
            leftLineActor.SetVisibility(b);
            topLineActor.SetVisibility(b);
            bottomLineActor.SetVisibility(b);
        }

        //判断点是否在矩形内
        public bool IsInRectangle(double x, double y, double z)
        {
            // Only the x and y of the corners and of the point are used, and z is ignored.
            double[] pt1Pos = pointActor1.GetPosition();
            double[] pt2Pos = pointActor2.GetPosition();
            double[] pt3Pos = pointActor3.GetPosition();
            double[] pt4Pos = pointActor4.GetPosition();

            double dis1 = (x - pt1Pos[0]) * (x - pt1Pos[0]) + (y - pt1Pos[1]) * (y - pt1Pos[1]);
            double dis2 = (x - pt2Pos[0]) * (x - pt2Pos[0]) + (y - pt2Pos[1]) * (y - pt2Pos[1]);
            double dis3 = (x - pt3Pos[0]) * (x - pt3Pos[0]) + (y - pt3Pos[1]) * (y - pt3Pos[1]);
            double dis4 = (x - pt4Pos[0]) * (x - pt4Pos[0]) + (y - pt4Pos[1]) * (y - pt4Pos[1]);

            // A point within squared distance 2, that is √2 units, of any corner counts as inside
            // even when it lies outside the frame. This lets clicks just beside a corner still
            // hit.
            if(dis1<=2||dis2<=2||dis3<=2||dis4<=2)
            {
                return true;
            }

            //{ 点p的位置， 矩形顶点1, 矩形顶点2 }
            double dot = (x - pt1Pos[0]) * (pt2Pos[0] - pt1Pos[0]) + (y - pt1Pos[1]) * (pt2Pos[1] - pt1Pos[1]);
            // dot is the projection of the point onto side 1→2 multiplied by that side's length.
            // It lies in [0, lenSq] exactly when the point's perpendicular foot falls on the side,
            // and the test uses the frame's own sides, so it still holds after rotation. Example
            // with corners (0,0), (10,0), (10,4), (0,4) and point (5,2): dot = 5·10 = 50 and lenSq
            // = 100, so this test passes. For (12,2), dot = 120, so the method returns false.
            double lenSq = (pt2Pos[0] - pt1Pos[0]) * (pt2Pos[0] - pt1Pos[0]) + (pt2Pos[1] - pt1Pos[1]) * (pt2Pos[1] - pt1Pos[1]);
            if(!(0 <= dot && dot <= lenSq))
            {
                return false;
            }

            // { 点p的位置， 矩形顶点2, 矩形顶点3 }
            dot = (x - pt2Pos[0]) * (pt3Pos[0] - pt2Pos[0]) + (y - pt2Pos[1]) * (pt3Pos[1] - pt2Pos[1]);
            // This repeats the test on side 2→3, which is perpendicular to side 1→2, so the two
            // tests together bound the rectangle. Continuing the example for (5,2): dot = (5−10)·0
            // + 2·4 = 8 and lenSq = 16, so the method returns true. Both bounds are inclusive, so
            // points on the border count as inside.
            lenSq = (pt3Pos[0] - pt2Pos[0]) * (pt3Pos[0] - pt2Pos[0]) + (pt3Pos[1] - pt2Pos[1]) * (pt3Pos[1] - pt2Pos[1]);
            if (!(0 <= dot && dot <= lenSq))
            {
                return false;
            }
            return true;
        }

        //逆时针旋转角度数
        public void RotateAntiClockWise(double d)
        {
            // The corner positions read here are the only input. lowLeft is used only for z when
            // the results are written back.
            double[] pt1Pos = pointActor1.GetPosition();
            double[] pt2Pos = pointActor2.GetPosition();
            double[] pt3Pos = pointActor3.GetPosition();
            double[] pt4Pos = pointActor4.GetPosition();

            // The centre is the midpoint of diagonal 1–3. radius is measured from corner 4, and in
            // a rectangle every corner is that far from the centre.
            double centerX = (pt1Pos[0] + pt3Pos[0]) / 2;
            double centerY = (pt1Pos[1] + pt3Pos[1]) / 2;

            double radius = Math.Sqrt((pt4Pos[0] - centerX) * (pt4Pos[0] - centerX) + (pt4Pos[1] - centerY) * (pt4Pos[1] - centerY));

            // d is in degrees. Sine and cosine are rounded to five decimals, so for d = 90 they
            // are exactly 1 and 0.
            double sinValue = Math.Round(Math.Sin(d * 1.0 / 180 * Math.PI), 5);
            double cosValue = Math.Round(Math.Cos(d * 1.0 / 180 * Math.PI), 5);

            //以中间线段的中点为原点建立局部坐标系
            pt1Pos[0] = pt1Pos[0] - centerX;
            pt1Pos[1] = pt1Pos[1] - centerY;

            pt2Pos[0] = pt2Pos[0] - centerX;
            pt2Pos[1] = pt2Pos[1] - centerY;

            pt3Pos[0] = pt3Pos[0] - centerX;
            pt3Pos[1] = pt3Pos[1] - centerY;

            pt4Pos[0] = pt4Pos[0] - centerX;
            pt4Pos[1] = pt4Pos[1] - centerY;

            //1对应下左点
            double oldX = pt1Pos[0];
            // Standard counter-clockwise rotation: x' = cos·x − sin·y, y' = sin·x + cos·y. oldX
            // keeps the pre-rotation x for the y' term.
            pt1Pos[0] = cosValue * pt1Pos[0] - sinValue * pt1Pos[1];
            pt1Pos[1] = sinValue * oldX + cosValue * pt1Pos[1];
            pt1Pos[2] = pt1Pos[2];
            // Each rotated corner is rescaled to radius. This undoes the small growth or shrink
            // that the rounded sine and cosine would otherwise add on every call. A corner lying
            // exactly on the centre would make dis zero and the result NaN.
            double dis = Math.Sqrt(pt1Pos[0] * pt1Pos[0] + pt1Pos[1] * pt1Pos[1]);
            pt1Pos[0] = pt1Pos[0] / dis * radius;
            pt1Pos[1] = pt1Pos[1] / dis * radius;

            //2对应下右点
            oldX = pt2Pos[0];
            pt2Pos[0] = cosValue * pt2Pos[0] - sinValue * pt2Pos[1];
            pt2Pos[1] = sinValue * oldX + cosValue * pt2Pos[1];
            pt2Pos[2] = pt2Pos[2];
            dis = Math.Sqrt(pt2Pos[0] * pt2Pos[0] + pt2Pos[1] * pt2Pos[1]);
            pt2Pos[0] = pt2Pos[0] / dis * radius;
            pt2Pos[1] = pt2Pos[1] / dis * radius;

            //3对应上右点
            oldX = pt3Pos[0];
            pt3Pos[0] = cosValue * pt3Pos[0] - sinValue * pt3Pos[1];
            pt3Pos[1] = sinValue * oldX + cosValue * pt3Pos[1];
            pt3Pos[2] = pt3Pos[2];
            dis = Math.Sqrt(pt3Pos[0] * pt3Pos[0] + pt3Pos[1] * pt3Pos[1]);
            pt3Pos[0] = pt3Pos[0] / dis * radius;
            pt3Pos[1] = pt3Pos[1] / dis * radius;

            //4对应上左点
            oldX = pt4Pos[0];
            pt4Pos[0] = cosValue * pt4Pos[0] - sinValue * pt4Pos[1];
            pt4Pos[1] = sinValue * oldX + cosValue * pt4Pos[1];
            pt4Pos[2] = pt4Pos[2];
            dis = Math.Sqrt(pt4Pos[0] * pt4Pos[0] + pt4Pos[1] * pt4Pos[1]);
            pt4Pos[0] = pt4Pos[0] / dis * radius;
            pt4Pos[1] = pt4Pos[1] / dis * radius;

            // Moving back from centre-relative coordinates. Example with corners (0,0), (10,0),
            // (10,4), (0,4) and d = 90: centre (5,2), and corner 1 at local (−5,−2) becomes
            // (2,−5), which is world (7,−3). The whole frame ends up spanning x 3 to 7 and y −3 to
            // 7.
            pt1Pos[0] = pt1Pos[0] + centerX;
            pt1Pos[1] = pt1Pos[1] + centerY;

            pt2Pos[0] = pt2Pos[0] + centerX;
            pt2Pos[1] = pt2Pos[1] + centerY;

            pt3Pos[0] = pt3Pos[0] + centerX;
            pt3Pos[1] = pt3Pos[1] + centerY;

            pt4Pos[0] = pt4Pos[0] + centerX;
            pt4Pos[1] = pt4Pos[1] + centerY;

            // Whatever z the corners had before, markers are rewritten at lowLeft[2] + 5 and the
            // line endpoints at lowLeft[2].
            pointActor1.SetPosition(pt1Pos[0], pt1Pos[1], lowLeft[2] + 5);
            pointActor2.SetPosition(pt2Pos[0], pt2Pos[1], lowLeft[2] + 5);
            pointActor3.SetPosition(pt3Pos[0], pt3Pos[1], lowLeft[2] + 5);
            pointActor4.SetPosition(pt4Pos[0], pt4Pos[1], lowLeft[2] + 5);

            leftLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], lowLeft[2]);
            leftLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], lowLeft[2]);
            leftLineSource.Update();

            bottomLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], lowLeft[2]);
            bottomLineSource.SetPoint2(pt2Pos[0], pt2Pos[1], lowLeft[2]);
            bottomLineSource.Update();

            rightLineSource.SetPoint1(pt2Pos[0], pt2Pos[1], lowLeft[2]);
            rightLineSource.SetPoint2(pt3Pos[0], pt3Pos[1], lowLeft[2]);
            rightLineSource.Update();

            topLineSource.SetPoint1(pt3Pos[0], pt3Pos[1], lowLeft[2]);
            topLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], lowLeft[2]);
            topLineSource.Update();
        }

        //顺时针旋转角度数
        public void RotateClockWise(double d)
        {
            // Same steps as RotateAntiClockWise, with the sign of sine flipped, which rotates by
            // −d.
            double[] pt1Pos = pointActor1.GetPosition();
            double[] pt2Pos = pointActor2.GetPosition();
            double[] pt3Pos = pointActor3.GetPosition();
            double[] pt4Pos = pointActor4.GetPosition();

            double centerX = (pt1Pos[0] + pt3Pos[0]) / 2;
            double centerY = (pt1Pos[1] + pt3Pos[1]) / 2;

            double radius = Math.Sqrt((pt4Pos[0] - centerX) * (pt4Pos[0] - centerX) + (pt4Pos[1] - centerY) * (pt4Pos[1] - centerY));

            double sinValue = Math.Round(Math.Sin(d * 1.0 / 180 * Math.PI), 5);
            double cosValue = Math.Round(Math.Cos(d * 1.0 / 180 * Math.PI), 5);

            //以中间线段的中点为原点建立局部坐标系
            pt1Pos[0] = pt1Pos[0] - centerX;
            pt1Pos[1] = pt1Pos[1] - centerY;

            pt2Pos[0] = pt2Pos[0] - centerX;
            pt2Pos[1] = pt2Pos[1] - centerY;

            pt3Pos[0] = pt3Pos[0] - centerX;
            pt3Pos[1] = pt3Pos[1] - centerY;

            pt4Pos[0] = pt4Pos[0] - centerX;
            pt4Pos[1] = pt4Pos[1] - centerY;

            //1对应下左点
            double oldX = pt1Pos[0];
            // x' = cos·x + sin·y and y' = −sin·x + cos·y. Example with d = 90 on the frame
            // (0,0)–(10,4): corner 1 at local (−5,−2) becomes (−2,5), which is world (3,7).
            pt1Pos[0] = cosValue * pt1Pos[0] + sinValue * pt1Pos[1];
            pt1Pos[1] = -sinValue * oldX + cosValue * pt1Pos[1];
            pt1Pos[2] = pt1Pos[2];
            // The rescale to radius keeps the frame's size stable against the rounded sine and
            // cosine, as in the anticlockwise rotation.
            double dis = Math.Sqrt(pt1Pos[0] * pt1Pos[0] + pt1Pos[1] * pt1Pos[1]);
            pt1Pos[0] = pt1Pos[0] / dis * radius;
            pt1Pos[1] = pt1Pos[1] / dis * radius;

            //2对应下右点
            oldX = pt2Pos[0];
            pt2Pos[0] = cosValue * pt2Pos[0] + sinValue * pt2Pos[1];
            pt2Pos[1] = -sinValue * oldX + cosValue * pt2Pos[1];
            pt2Pos[2] = pt2Pos[2];
            dis = Math.Sqrt(pt2Pos[0] * pt2Pos[0] + pt2Pos[1] * pt2Pos[1]);
            pt2Pos[0] = pt2Pos[0] / dis * radius;
            pt2Pos[1] = pt2Pos[1] / dis * radius;

            //3对应上右点
            oldX = pt3Pos[0];
            pt3Pos[0] = cosValue * pt3Pos[0] + sinValue * pt3Pos[1];
            pt3Pos[1] = -sinValue * oldX + cosValue * pt3Pos[1];
            pt3Pos[2] = pt3Pos[2];
            dis = Math.Sqrt(pt3Pos[0] * pt3Pos[0] + pt3Pos[1] * pt3Pos[1]);
            pt3Pos[0] = pt3Pos[0] / dis * radius;
            pt3Pos[1] = pt3Pos[1] / dis * radius;

            //4对应上左点
            oldX = pt4Pos[0];
            pt4Pos[0] = cosValue * pt4Pos[0] + sinValue * pt4Pos[1];
            pt4Pos[1] = -sinValue * oldX + cosValue * pt4Pos[1];
            pt4Pos[2] = pt4Pos[2];
            dis = Math.Sqrt(pt4Pos[0] * pt4Pos[0] + pt4Pos[1] * pt4Pos[1]);
            pt4Pos[0] = pt4Pos[0] / dis * radius;
            pt4Pos[1] = pt4Pos[1] / dis * radius;

            pt1Pos[0] = pt1Pos[0] + centerX;
            pt1Pos[1] = pt1Pos[1] + centerY;

            pt2Pos[0] = pt2Pos[0] + centerX;
            pt2Pos[1] = pt2Pos[1] + centerY;

            pt3Pos[0] = pt3Pos[0] + centerX;
            pt3Pos[1] = pt3Pos[1] + centerY;

            pt4Pos[0] = pt4Pos[0] + centerX;
            pt4Pos[1] = pt4Pos[1] + centerY;

            // Markers go to lowLeft[2] + 5 and lines to lowLeft[2], the same as in the
            // anticlockwise rotation.
            pointActor1.SetPosition(pt1Pos[0], pt1Pos[1], lowLeft[2] + 5);
            pointActor2.SetPosition(pt2Pos[0], pt2Pos[1], lowLeft[2] + 5);
            pointActor3.SetPosition(pt3Pos[0], pt3Pos[1], lowLeft[2] + 5);
            pointActor4.SetPosition(pt4Pos[0], pt4Pos[1], lowLeft[2] + 5);

            leftLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], lowLeft[2]);
            leftLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], lowLeft[2]);
            leftLineSource.Update();

            bottomLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], lowLeft[2]);
            bottomLineSource.SetPoint2(pt2Pos[0], pt2Pos[1], lowLeft[2]);
            bottomLineSource.Update();

            rightLineSource.SetPoint1(pt2Pos[0], pt2Pos[1], lowLeft[2]);
            rightLineSource.SetPoint2(pt3Pos[0], pt3Pos[1], lowLeft[2]);
            rightLineSource.Update();

            topLineSource.SetPoint1(pt3Pos[0], pt3Pos[1], lowLeft[2]);
            topLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], lowLeft[2]);
            topLineSource.Update();
        }
        
        //移动矩形
        public void MoveRectangle(double x, double y, double z)
        {
            // The z argument is ignored. Each corner keeps its own z and moves only in x and y.
            double[] pt1Pos = pointActor1.GetPosition();
            double[] pt2Pos = pointActor2.GetPosition();
            double[] pt3Pos = pointActor3.GetPosition();
            double[] pt4Pos = pointActor4.GetPosition();

            pt1Pos[0] += x;
            pt1Pos[1] += y;

            pt2Pos[0] += x;
            pt2Pos[1] += y;

            pt3Pos[0] += x;
            pt3Pos[1] += y;

            pt4Pos[0] += x;
            pt4Pos[1] += y;

            pointActor1.SetPosition(pt1Pos[0], pt1Pos[1], pt1Pos[2]);
            pointActor2.SetPosition(pt2Pos[0], pt2Pos[1], pt2Pos[2]);
            pointActor3.SetPosition(pt3Pos[0], pt3Pos[1], pt3Pos[2]);
            pointActor4.SetPosition(pt4Pos[0], pt4Pos[1], pt4Pos[2]);

            // Line endpoints take the corners' own z here, while UpdateRectangle and the rotations
            // use lowLeft[2]. This is why InitRectangle's zero move lifts the lines to the
            // markers' height.
            leftLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], pt1Pos[2]);
            leftLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], pt4Pos[2]);
            leftLineSource.Update();

            bottomLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], pt1Pos[2]);
            bottomLineSource.SetPoint2(pt2Pos[0], pt2Pos[1], pt2Pos[2]);
            bottomLineSource.Update();

            rightLineSource.SetPoint1(pt2Pos[0], pt2Pos[1], pt2Pos[2]);
            rightLineSource.SetPoint2(pt3Pos[0], pt3Pos[1], pt3Pos[2]);
            rightLineSource.Update();

            topLineSource.SetPoint1(pt3Pos[0], pt3Pos[1], pt3Pos[2]);
            topLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], pt4Pos[2]);
            topLineSource.Update();
        }

        //根据拖动的点旋转矩形
        public void RotateByPoint(double x, double y, double z)
        {
            double pointX = 0, pointY = 0;
            // pointState 0 means no corner is being dragged, so nothing rotates.
            switch(pointState)
            {
                case 0:
                    return;
                case 1:
                    pointX = pointActor1.GetPosition()[0];
                    pointY = pointActor1.GetPosition()[1];
                    break;
                case 2:
                    pointX = pointActor2.GetPosition()[0];
                    pointY = pointActor2.GetPosition()[1];
                    break;
                case 3:
                    pointX = pointActor3.GetPosition()[0];
                    pointY = pointActor3.GetPosition()[1];
                    break;
                case 4:
                    pointX = pointActor4.GetPosition()[0];
                    pointY = pointActor4.GetPosition()[1];
                    break;
            }

            // The rotation centre is the midpoint of diagonal 1–3, matching the centre used by
            // both rotation methods.
            double vtxX = (pointActor1.GetPosition()[0] + pointActor3.GetPosition()[0]) / 2;
            double vtxY = (pointActor1.GetPosition()[1] + pointActor3.GetPosition()[1]) / 2;

            // symbol is the z component of the cross product of (centre − corner) and (cursor −
            // centre). It is negative when the cursor lies counterclockwise of the corner as seen
            // from the centre and positive when clockwise. It is zero when the two are collinear
            // or the cursor sits on the centre, and then neither rotation runs.
            double symbol = (vtxX - pointX) * (y - vtxY) - (vtxY - pointY) * (x - vtxX);

            double[] pointA = { vtxX - pointX, vtxY - pointY };
            double[] pointB = { vtxX - x, vtxY - y };

            double PI = 3.1415926535897;
            double dot = pointA[0] * pointB[0] + pointA[1] * pointB[1];
            //a的模
            double absA = Math.Sqrt(pointA[0] * pointA[0] + pointA[1] * pointA[1]);
            //b的模
            double absB = Math.Sqrt(pointB[0] * pointB[0] + pointB[1] * pointB[1]);

            // angle is the angle at the centre between the corner and the cursor, in degrees.
            // Rotating by it turns the corner onto the cursor's direction, so repeated calls while
            // dragging make the corner follow the cursor. Example: centre (5,2), corner 3 at
            // (10,4) and cursor at (5,7) give a cosine of 10/(√29·5) ≈ 0.371, which is about 68°,
            // and symbol −25 selects anticlockwise.
            double angle = Math.Acos(dot / (absA * absB)) * 180 / PI;

            // Caps one step at 45 degrees, so the 68° of the example rotates only 45° on this
            // call.
            if(angle>45)
            {
                angle = 45;
            }
            // Writes each step's angle to the console.
            Console.WriteLine(angle);

            if(symbol<0)
            {
                RotateAntiClockWise(angle);
            }

            if(symbol>0)
            {
                RotateClockWise(angle);
            }
        }

        //移动左边线段
        public void MoveLeftLine(double x, double y, double z)
        {
            // center is the frame centre. axis is the midpoint of corners 1 and 2, the bottom side, so
            // centre→axis runs parallel to the left side. midLeft is the midpoint of corners 1
            // and 4, the left side itself.
            double centerX = (pointActor1.GetPosition()[0] + pointActor3.GetPosition()[0]) / 2;
            double centerY = (pointActor1.GetPosition()[1] + pointActor3.GetPosition()[1]) / 2;
            double axisX = (pointActor1.GetPosition()[0] + pointActor2.GetPosition()[0]) / 2;
            double axisY = (pointActor1.GetPosition()[1] + pointActor2.GetPosition()[1]) / 2;
            double midLeftX = (pointActor1.GetPosition()[0] + pointActor4.GetPosition()[0]) / 2;
            double midLeftY = (pointActor1.GetPosition()[1] + pointActor4.GetPosition()[1]) / 2;

            // len is the perpendicular distance from the cursor to the line through center and
            // axis. It is an absolute value, so a cursor on the right half gives the same width
            // as its mirror image on the left.
            double s1 = (x - centerX) * (axisY - centerY);
            double s2 = (y - centerY) * (centerX - axisX);
            double dis = s1 + s2;
            double sdis = dis * dis;
            double s3 = (axisX - centerX) * (axisX - centerX);
            double s4 = (axisY - centerY) * (axisY - centerY);

            // s3 + s4 is the squared length from the centre to the axis point. It is zero when the
            // frame has no height, and then len is not a finite number.
            double len = Math.Sqrt(sdis / (s3 + s4));

            //左右对称线段中点至上面对称点线段中点的距离
            double halfSize = Math.Sqrt((midLeftX - centerX) * (midLeftX - centerX) + (midLeftY - centerY) * (midLeftY - centerY));

            // halfSize is the current half-width, so shift is how far the left side moves outward. For
            // example, with a frame from (0,0) to (10,4) and the cursor at x=-2: len=7, halfSize=5 and
            // shift=2, so corners 1 and 4 go to x=-2. A negative shift moves them inward.
            double shift = len - halfSize;

            // This is the unit vector from the centre toward the left side. A zero-width frame
            // makes halfSize zero and the division produces NaN.
            double dirX = -(centerX - midLeftX) / halfSize;
            double dirY = -(centerY - midLeftY) / halfSize;

            // Corners 1 and 4 move by the same vector, so the left side stays parallel to itself.
            // Corners 2 and 3 are untouched, so the right side stays where it was.
            double[] pos1 = pointActor1.GetPosition();
            double[] pos4 = pointActor4.GetPosition();
            pos1[0] = pos1[0] + dirX * shift;
            pos1[1] = pos1[1] + dirY * shift;

            pos4[0] = pos4[0] + dirX * shift;
            pos4[1] = pos4[1] + dirY * shift;

            pointActor1.SetPosition(pos1[0], pos1[1], pos1[2]);
            pointActor4.SetPosition(pos4[0], pos4[1], pos4[2]);

            // The corners now hold the new shape, and UpdateRectangle copies it into the four line
            // sources.
            UpdateRectangle();
        }

        //移动右边线段
        public void MoveRightLine(double x, double y, double z)
        {
            // Mirror of MoveLeftLine. It uses the same axis through the centre and the bottom
            // midpoint, but measures and moves the right side, corners 2 and 3.
            double centerX = (pointActor1.GetPosition()[0] + pointActor3.GetPosition()[0]) / 2;
            double centerY = (pointActor1.GetPosition()[1] + pointActor3.GetPosition()[1]) / 2;
            double axisX = (pointActor1.GetPosition()[0] + pointActor2.GetPosition()[0]) / 2;
            double axisY = (pointActor1.GetPosition()[1] + pointActor2.GetPosition()[1]) / 2;
            double midRightX = (pointActor2.GetPosition()[0] + pointActor3.GetPosition()[0]) / 2;
            double midRightY = (pointActor2.GetPosition()[1] + pointActor3.GetPosition()[1]) / 2;

            double s1 = (x - centerX) * (axisY - centerY);
            double s2 = (y - centerY) * (centerX - axisX);
            double dis = s1 + s2;
            double sdis = dis * dis;
            double s3 = (axisX - centerX) * (axisX - centerX);
            double s4 = (axisY - centerY) * (axisY - centerY);

            // len is the cursor's perpendicular distance from the centre line parallel to the
            // sides. Example with frame (0,0)–(10,4) and cursor x = 13: centre (5,2), axis (5,0),
            // dis = (13−5)·(0−2) = −16, and len = 16/2 = 8.
            double len = Math.Sqrt(sdis / (s3 + s4));

            //左右对称线段中点至上面对称点线段中点的距离
            double halfSize = Math.Sqrt((midRightX - centerX) * (midRightX - centerX) + (midRightY - centerY) * (midRightY - centerY));

            // Continuing the example: halfSize = 5, so shift = 3, and corners 2 and 3 move to x =
            // 13. A cursor left of the centre gives the mirrored distance, so the right side is
            // not dragged across the centre.
            double shift = len - halfSize;

            // This is the unit vector from the centre toward the right side. A zero-width frame
            // makes halfSize zero and the division produces NaN.
            double dirX = -(centerX - midRightX) / halfSize;
            double dirY = -(centerY - midRightY) / halfSize;

            double[] pos2 = pointActor2.GetPosition();
            double[] pos3 = pointActor3.GetPosition();
            pos2[0] = pos2[0] + dirX * shift;
            pos2[1] = pos2[1] + dirY * shift;

            pos3[0] = pos3[0] + dirX * shift;
            pos3[1] = pos3[1] + dirY * shift;

            // The left side, corners 1 and 4, stays fixed.
            pointActor2.SetPosition(pos2[0], pos2[1], pos2[2]);
            pointActor3.SetPosition(pos3[0], pos3[1], pos3[2]);

            UpdateRectangle();
        }

        //移动下边线段
        public void MoveBottomLine(double x, double y, double z)
        {
            // Same scheme turned 90°. axis here is the midpoint of corners 1 and 4, so the axis
            // runs parallel to the bottom side, and len is the cursor's distance from it.
            double centerX = (pointActor1.GetPosition()[0] + pointActor3.GetPosition()[0]) / 2;
            double centerY = (pointActor1.GetPosition()[1] + pointActor3.GetPosition()[1]) / 2;
            double axisX = (pointActor1.GetPosition()[0] + pointActor4.GetPosition()[0]) / 2;
            double axisY = (pointActor1.GetPosition()[1] + pointActor4.GetPosition()[1]) / 2;
            double midBottomX = (pointActor2.GetPosition()[0] + pointActor1.GetPosition()[0]) / 2;
            double midBottomY = (pointActor2.GetPosition()[1] + pointActor1.GetPosition()[1]) / 2;

            double s1 = (x - centerX) * (axisY - centerY);
            double s2 = (y - centerY) * (centerX - axisX);
            double dis = s1 + s2;
            double sdis = dis * dis;
            double s3 = (axisX - centerX) * (axisX - centerX);
            double s4 = (axisY - centerY) * (axisY - centerY);

            // Example with frame (0,0)–(10,4) and cursor y = −1: centre (5,2), axis (0,2), dis =
            // (−1−2)·(5−0) = −15, and len = 15/5 = 3. halfSize is 2, so shift is 1, and corners 1
            // and 2 move to y = −1.
            double len = Math.Sqrt(sdis / (s3 + s4));

            //左右对称线段中点至上面对称点线段中点的距离
            double halfSize = Math.Sqrt((midBottomX - centerX) * (midBottomX - centerX) + (midBottomY - centerY) * (midBottomY - centerY));

            double shift = len - halfSize;

            // This is the unit vector from the centre toward the bottom side. Corners 1 and 2 move
            // along it by shift, so the top side stays fixed.
            double dirX = -(centerX - midBottomX) / halfSize;
            double dirY = -(centerY - midBottomY) / halfSize;

            double[] pos1 = pointActor1.GetPosition();
            double[] pos2 = pointActor2.GetPosition();
            pos1[0] = pos1[0] + dirX * shift;
            pos1[1] = pos1[1] + dirY * shift;

            pos2[0] = pos2[0] + dirX * shift;
            pos2[1] = pos2[1] + dirY * shift;

            pointActor1.SetPosition(pos1[0], pos1[1], pos1[2]);
            pointActor2.SetPosition(pos2[0], pos2[1], pos2[2]);

            // Copies the moved corners into the line sources and places the lines at lowLeft[2].
            UpdateRectangle();
        }

        //移动上边线段
        public void MoveTopLine(double x, double y, double z)
        {
            // Mirror of MoveBottomLine. It uses the same horizontal axis through the centre and
            // the left-side midpoint, but moves the top side, corners 3 and 4.
            double centerX = (pointActor1.GetPosition()[0] + pointActor3.GetPosition()[0]) / 2;
            double centerY = (pointActor1.GetPosition()[1] + pointActor3.GetPosition()[1]) / 2;
            double axisX = (pointActor1.GetPosition()[0] + pointActor4.GetPosition()[0]) / 2;
            double axisY = (pointActor1.GetPosition()[1] + pointActor4.GetPosition()[1]) / 2;
            double midTopX = (pointActor3.GetPosition()[0] + pointActor4.GetPosition()[0]) / 2;
            double midTopY = (pointActor3.GetPosition()[1] + pointActor4.GetPosition()[1]) / 2;

            double s1 = (x - centerX) * (axisY - centerY);
            double s2 = (y - centerY) * (centerX - axisX);
            double dis = s1 + s2;
            double sdis = dis * dis;
            double s3 = (axisX - centerX) * (axisX - centerX);
            double s4 = (axisY - centerY) * (axisY - centerY);

            // Example with frame (0,0)–(10,4) and cursor y = 6: dis = (6−2)·(5−0) = 20, so len =
            // 4. halfSize is 2 and shift is 2, so corners 3 and 4 move to y = 6.
            double len = Math.Sqrt(sdis / (s3 + s4));

            //左右对称线段中点至上面对称点线段中点的距离
            double halfSize = Math.Sqrt((midTopX - centerX) * (midTopX - centerX) + (midTopY - centerY) * (midTopY - centerY));

            double shift = len - halfSize;

            // This is the unit vector from the centre toward the top side. A zero-height frame
            // makes halfSize zero and the division produces NaN.
            double dirX = -(centerX - midTopX) / halfSize;
            double dirY = -(centerY - midTopY) / halfSize;

            // Only corners 3 and 4 move, so the bottom side stays fixed.
            double[] pos3 = pointActor3.GetPosition();
            double[] pos4 = pointActor4.GetPosition();
            pos3[0] = pos3[0] + dirX * shift;
            pos3[1] = pos3[1] + dirY * shift;

            pos4[0] = pos4[0] + dirX * shift;
            pos4[1] = pos4[1] + dirY * shift;

            pointActor3.SetPosition(pos3[0], pos3[1], pos3[2]);
            pointActor4.SetPosition(pos4[0], pos4[1], pos4[2]);

            UpdateRectangle();
        }

        //记录拖动框的起始位置
        public void SetBeginPos(double x, double y, double z)
        {
            begPos[0] = x;
            begPos[1] = y;
            begPos[2] = z;
        }

        //记录拖动框的终止位置
        public void SetEndPos(double x, double y, double z)
        {
            endPos[0] = x;
            endPos[1] = y;
            endPos[2] = z;
        }

        /// <summary>
        /// 设置可选
        /// </summary>
        public void SetPickable(int b)
        {
            // b uses VTK's int flag convention. All eight actors are covered, so a picker can hit
            // both the sides and the corners.
            pointActor1.SetPickable(b);
            pointActor2.SetPickable(b);
            pointActor3.SetPickable(b);
            pointActor4.SetPickable(b);
            leftLineActor.SetPickable(b);
            bottomLineActor.SetPickable(b);
            topLineActor.SetPickable(b);
            rightLineActor.SetPickable(b);
        }

        public void RemoveActor()
        {
            // Removes the actors from the renderer but keeps the objects and their state. A later
            // BuildRectangle adds them back because of its HasViewProp checks.
            imageRenderer.RemoveActor(pointActor1);
            imageRenderer.RemoveActor(pointActor2);
            imageRenderer.RemoveActor(pointActor3);
            imageRenderer.RemoveActor(pointActor4);
            imageRenderer.RemoveActor(topLineActor);
            imageRenderer.RemoveActor(bottomLineActor);
            imageRenderer.RemoveActor(leftLineActor);
            imageRenderer.RemoveActor(rightLineActor);
        }
        /// <summary>
        /// Rebuilds all four sides from the current corner positions and places every endpoint at
        /// lowLeft[2], whatever z the corners hold. The four side-drag methods call it after moving
        /// their two corners.
        /// </summary>
        private void UpdateRectangle()
        {
            double[] pt1Pos = pointActor1.GetPosition();
            double[] pt2Pos = pointActor2.GetPosition();
            double[] pt3Pos = pointActor3.GetPosition();
            double[] pt4Pos = pointActor4.GetPosition();

            leftLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], lowLeft[2]);
            leftLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], lowLeft[2]);
            leftLineSource.Update();

            bottomLineSource.SetPoint1(pt1Pos[0], pt1Pos[1], lowLeft[2]);
            bottomLineSource.SetPoint2(pt2Pos[0], pt2Pos[1], lowLeft[2]);
            bottomLineSource.Update();

            rightLineSource.SetPoint1(pt2Pos[0], pt2Pos[1], lowLeft[2]);
            rightLineSource.SetPoint2(pt3Pos[0], pt3Pos[1], lowLeft[2]);
            rightLineSource.Update();

            topLineSource.SetPoint1(pt3Pos[0], pt3Pos[1], lowLeft[2]);
            topLineSource.SetPoint2(pt4Pos[0], pt4Pos[1], lowLeft[2]);
            topLineSource.Update();


        }
    }
}
