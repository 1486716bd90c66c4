/*
 * Wraps a vtkLineSource, a polydata mapper and an actor to draw a single straight segment, width 2
 * by default. The endpoints are set on the source, and Update recomputes the source resolution
 * from the current length. That resolution sets how many points appear when the line is shown in
 * points (dotted) mode.
 */
using System;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class LineActor
    {
        private vtkActor lineActor;
        private vtkLineSource lineSource;

        public LineActor()
        {
            lineActor = vtkActor.New();
            lineSource = vtkLineSource.New();
            lineSource.SetResolution(2);

            vtkPolyDataMapper lineMapper = vtkPolyDataMapper.New();
            lineSource.SetPoint1(0,0,0);
            lineSource.SetPoint2(0,0,1);

            lineMapper.SetInputConnection(lineSource.GetOutputPort());

            lineActor.GetProperty().SetLineWidth(2);
            lineActor.SetMapper(lineMapper);
        }

        public vtkActor GetActor()
        {
            return lineActor;
        }

        public vtkLineSource GetLineSource()
        {
            return lineSource;
        }

        public void SetPoint1(double x, double y, double z)
        {
            lineSource.SetPoint1(x, y, z);
        }

        public void SetPoint2(double x, double y, double z)
        {
            lineSource.SetPoint2(x, y, z);
        }

        public void SetColor(double r,double g,double b)
        {
            lineActor.GetProperty().SetColor(r, g, b);
        }

        public void SetVisible(int b)
        {
            lineActor.SetVisibility(b);
        }

        public void SetPickable(int b)
        {
            lineActor.SetPickable(b);
        }

        public void SetLineWidth(double w)
        {
            lineActor.GetProperty().SetLineWidth((float)w);
        }

        public void Update()
        {
            // The resolution is length/5 + 1, rounded by Convert.ToInt32 to the nearest integer
            // with halves going to even. For example, a length of 12 gives 3.4 and then 3
            // segments, so points mode shows about one point per 5 units.
            lineSource.SetResolution(Convert.ToInt32(this.GetLength()/5 + 1));
            lineSource.Modified();
            lineActor.GetMapper().Update();
            lineActor.Modified();
        }

        public void SetLineModeToDotLine()
        {
            lineActor.GetProperty().SetRepresentationToPoints();
        }

        public void SetLineModeToFullLine()
        {
            lineActor.GetProperty().SetRepresentationToSurface();
        }

        /// <summary>
        /// Measures between the source's two endpoints with VectorHelper.ComputeDistance2D.
        /// </summary>
        public double GetLength()
        {
            double[] p1, p2;
            p1 = lineSource.GetPoint1();
            p2 = lineSource.GetPoint2();

            return VectorHelper.ComputeDistance2D(p1, p2);
        }

        public void SetOpacity(double d)
        {
            lineActor.GetProperty().SetOpacity(d);
        }
    }
}
