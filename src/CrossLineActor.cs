/*
 * Draws a crosshair of four line actors, one arm each along +x, −x, +y and −y, with each arm
 * starting 10 units from the origin. A nearly transparent disc fills the central gap. Geometry is
 * built only in Update, so SetLineLength and SetLineWidth take effect on the next Update, while
 * color, opacity, visibility and pickability apply at once. SetPosition moves every actor, RateteZ
 * turns only the lines, and callers add the actors to a renderer through the getters. moveState is
 * stored for callers and not read here.
 */
using Kitware.VTK;


namespace Melvevan.WS.Renderer
{
    public class CrossLineActor
    {
        private vtkActor horizontalLine1;
        private vtkActor horizontalLine2;
        private vtkActor verticalLine1;
        private vtkActor verticalLine2;
        private vtkActor centerActor;
        /// <summary>
        /// With the default of 500, each arm runs from 10 to 510 units out from the center.
        /// </summary>
        private double lineLength = 500;
        private float lineWidth = 2;
        /// <summary>
        /// Only stored and returned; this class gives it no meaning.
        /// </summary>
        private int moveState;



        /// <summary>
        /// The actors have no mappers until Update runs.
        /// </summary>
        public CrossLineActor()
        {
            horizontalLine1 = vtkActor.New();
            horizontalLine2 = vtkActor.New();
            verticalLine1 = vtkActor.New();
            verticalLine2 = vtkActor.New();
            centerActor = vtkActor.New();
        }

        public void SetLineLength(double d)
        {
            lineLength = d;
        }
        public void SetVerticalColor(double r, double g, double b)
        {
            verticalLine2.GetProperty().SetColor(r, g, b);
            verticalLine1.GetProperty().SetColor(r, g, b);
        }

        public void SetHorizontalColor(double r, double g, double b)
        {
            horizontalLine1.GetProperty().SetColor(r, g, b);
            horizontalLine2.GetProperty().SetColor(r, g, b);
        }
        public void SetVerticalOpacity(double o)
        {
            verticalLine2.GetProperty().SetOpacity(o);
            verticalLine1.GetProperty().SetOpacity(o);
        }
        public void SetHorizontalOpacity(double o)
        {
            horizontalLine1.GetProperty().SetOpacity(o);
            horizontalLine2.GetProperty().SetOpacity(o);
        }



        public void Update()
        {

            // For example, with lineLength 500 this arm runs from (10,0,0) to (510,0,0) and its
            // mirror runs from (−10,0,0) to (−510,0,0), leaving a 20-unit gap around the origin.
            var horzSource1 = vtkLineSource.New();
            horzSource1.SetPoint1(10, 0, 0);
            horzSource1.SetPoint2(10 + lineLength, 0, 0);
            horzSource1.Update();

            var horzMapper = vtkPolyDataMapper.New();
            // Each Update builds new sources and mappers and fixes the data with SetInputData.
            // Changes made afterwards reach the actors only through another Update.
            horzMapper.SetInputData(horzSource1.GetOutput());
            horizontalLine1.SetMapper(horzMapper);

            var horzSource2 = vtkLineSource.New();
            horzSource2.SetPoint1(-10, 0, 0);
            horzSource2.SetPoint2(-10 - lineLength, 0, 0);
            horzSource2.Update();

            var horzMapper2 = vtkPolyDataMapper.New();
            horzMapper2.SetInputData(horzSource2.GetOutput());
            horizontalLine2.SetMapper(horzMapper2);


            var vertSource1 = vtkLineSource.New();
            vertSource1.SetPoint1(0, 10, 0);
            vertSource1.SetPoint2(0, 10 + lineLength, 0);
            vertSource1.Update();

            var vertMapper = vtkPolyDataMapper.New();
            vertMapper.SetInputData(vertSource1.GetOutput());
            verticalLine1.SetMapper(vertMapper);

            var vertSource2 = vtkLineSource.New();
            vertSource2.SetPoint1(0, -10, 0);
            vertSource2.SetPoint2(0, -10 - lineLength, 0);
            vertSource2.Update();

            var vertMapper2 = vtkPolyDataMapper.New();
            vertMapper2.SetInputData(vertSource2.GetOutput());
            verticalLine2.SetMapper(vertMapper2);

            // The 36-sided disc of radius 10 exactly covers the gap left between the arms.
            var discSource = vtkRegularPolygonSource.New();
            discSource.SetNumberOfSides(36);
            discSource.SetRadius(10);
            discSource.Update();

            var discMapper = vtkPolyDataMapper.New();
            discMapper.SetInputData(discSource.GetOutput());
            discMapper.Update();


            centerActor.SetMapper(discMapper);
            // Opacity 0.01 keeps the disc almost unseen while it stays a visible, pickable actor,
            // exposed through GetCenterActor.
            centerActor.GetProperty().SetOpacity(0.01);
            // Applies the width stored by SetLineWidth, so a later SetLineWidth needs another
            // Update.
            horizontalLine1.GetProperty().SetLineWidth(lineWidth);
            horizontalLine2.GetProperty().SetLineWidth(lineWidth);
            verticalLine2.GetProperty().SetLineWidth(lineWidth);
            verticalLine1.GetProperty().SetLineWidth(lineWidth);



        }

        /// <summary>
        /// All geometry is centered on the origin, so the actor translation (x, y, z) becomes the
        /// crosshair's center.
        /// </summary>
        public void SetPosition(double x, double y, double z)
        {
            horizontalLine1.SetPosition(x, y, z);
            horizontalLine2.SetPosition(x, y, z);
            verticalLine1.SetPosition(x, y, z);
            verticalLine2.SetPosition(x, y, z);
            centerActor.SetPosition(x, y, z);
        }

        /// <summary>
        /// Affects the disc too, unlike SetHorizontalVisible and SetVerticalVisible, which change
        /// only the arms.
        /// </summary>
        public void SetVisible(int b)
        {
            horizontalLine1.SetVisibility(b);
            horizontalLine2.SetVisibility(b);
            verticalLine1.SetVisibility(b);
            verticalLine2.SetVisibility(b);
            centerActor.SetVisibility(b);
        }

        public void SetHorizontalVisible(int v)
        {
            horizontalLine1.SetVisibility(v);
            horizontalLine2.SetVisibility(v);
        }

        public void SetVerticalVisible(int v)
        {
            verticalLine1.SetVisibility(v);
            verticalLine2.SetVisibility(v);
        }

        public void SetPickable(int b)
        {
            horizontalLine1.SetPickable(b);
            horizontalLine2.SetPickable(b);
            verticalLine1.SetPickable(b);
            verticalLine2.SetPickable(b);
            centerActor.SetPickable(b);
        }

        public vtkActor GetVerticalLine1()
        {
            return verticalLine1;
        }

        public vtkActor GetVerticalLine2()
        {
            return verticalLine2;
        }

        public vtkActor GetHorizontalLine1()
        {
            return horizontalLine1;
        }
        public vtkActor GetHorizontalLine2()
        {
            return horizontalLine2;
        }



        public vtkActor GetCenterActor()
        {
            return centerActor;
        }
        public int GetMoveState()
        {
            return moveState;
        }

        public void SetMoveState(int s)
        {
            moveState = s;
        }
        public void SetLineWidth(float w)
        {
            lineWidth = w;
        }

        /// <summary>
        /// The disc is left out, so it keeps its 0.01 opacity.
        /// </summary>
        public void SetOpacity(double o)
        {
            verticalLine1.GetProperty().SetOpacity(o);
            verticalLine2.GetProperty().SetOpacity(o);
            horizontalLine1.GetProperty().SetOpacity(o);
            horizontalLine2.GetProperty().SetOpacity(o);
        }

        public void RateteZ(double d)
        {
            horizontalLine1.RotateZ(d);
            horizontalLine2.RotateZ(d);
            verticalLine1.RotateZ(d);
            verticalLine2.RotateZ(d);
        }
    }


}
