/*
 * Draws a measurement polyline built from points added one at a time, with the label and dotted
 * leader line inherited from ToolActorBase. InsertPoint appends to polygonPoints and rebuilds the
 * polyline source, GetLength sums the segment lengths in the x-y plane, and MoveActor shifts every
 * point. The actors reach the scene only after SetRenderer and InitActor, and IsPicked records
 * which part was hit in the base class's pick state.
 */
using Kitware.VTK;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    class SplineToolActor : ToolActorBase

    {
        private vtkPolyLineSource polygonSource;
        private vtkActor polygonActor;
        /// <summary>
        /// The points the polyline is drawn from; also the source for the length, for moving and
        /// for the leader-line anchor.
        /// </summary>
        private vtkPoints polygonPoints;
        public SplineToolActor()
        {
            polygonPoints = vtkPoints.New();
            polygonSource = vtkPolyLineSource.New();
            polygonActor = vtkActor.New();

            var polygonMapper = vtkPolyDataMapper.New();


            polygonMapper.SetInputConnection(polygonSource.GetOutputPort());

            polygonActor.SetMapper(polygonMapper);
            // Hidden until the first InsertPoint, so an empty polyline is not shown.
            polygonActor.SetVisibility(0);

            polygonActor.GetProperty().SetLineWidth(2);
        }
        public void InsertPoint(double x, double y, double z)
        {

            polygonActor.SetVisibility(1);
        
            polygonPoints.InsertNextPoint(x, y, z);
            // Modified marks the points as changed so the pipeline re-executes with the new point.
            polygonPoints.Modified();

            // The field now holds a fresh source over the same shared points, and the mapper is
            // reconnected to it, so MoveActor later edits this latest source.
            polygonSource = vtkPolyLineSource.New();

            polygonSource.SetPoints(polygonPoints);


            polygonActor.GetMapper().SetInputConnection(polygonSource.GetOutputPort());
        }
        public void SetVisible(int b)
        {
            polygonActor.SetVisibility(b);
            textActor.SetVisible(b);
            textLine.SetVisible(b);
        }
        /// <summary>
        /// c needs at least three entries (red, green, blue); the line, the label and the leader
        /// line share the color.
        /// </summary>
        public void SetColor(double[] c)
        {
            polygonActor.GetProperty().SetColor(c[0],c[1],c[2]);
            textActor.SetColor(c[0], c[1], c[2]);
            textLine.SetColor(c[0], c[1], c[2]);
        }
        public void SetPickable(int b) 
        {
            polygonActor.SetPickable(b);
        }

        public void InitActor()
        {
            // Without a renderer from SetRenderer the call does nothing.
            if (windowRenderer == null) return;
         
            windowRenderer.AddActor(polygonActor);
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(textLine.GetActor());
        }
        /// <summary>
        /// Sums straight segments between consecutive points using only x and y, so z is ignored.
        /// Points (0,0), (3,4), (3,10) give 5 + 6 = 11; fewer than two points give 0.
        /// </summary>
        public double GetLength()
        {
            var n = (int)polygonPoints.GetNumberOfPoints();
            double length = 0.0f;
            if (n<2) return length;

            var lastPos =polygonPoints.GetPoint(0);
            for (int i = 1; i < n; i++)
            {
                var currPos = polygonPoints.GetPoint(i);
                 length+= VectorHelper.ComputeDistance2D(lastPos, currPos);
                lastPos = currPos;
            }
            return length;

        }
        /// <summary>
        /// Translates every point by (x, y) and keeps each point's z as it is. Each point is
        /// written to both the source and polygonPoints so the two stay matching.
        /// </summary>
        public void MoveActor(double x, double y, double z)
        {
            var n = (int)polygonPoints.GetNumberOfPoints();
          
            for (int i = 0; i < n; i++)
            {
                var currPos = polygonPoints.GetPoint(i);
                currPos[0] += x;
                currPos[1] += y;
                polygonSource.SetPoint(i, currPos[0], currPos[1],currPos[2]);
                polygonPoints.SetPoint(i, currPos[0], currPos[1], currPos[2]);
                
            }
            polygonActor.GetMapper().SetInputConnection(polygonSource.GetOutputPort());
        }
        public void Clear()
        {
            if (windowRenderer == null) return;

            windowRenderer.RemoveActor(polygonActor);
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(textLine.GetActor());
        }

        /// <summary>
        /// Returns true when t is the polyline (pick state 2, line) or the label (pick state 3,
        /// text), and then resets pointState to 0; any other prop leaves both states as they were
        /// and returns false.
        /// </summary>
        public bool IsPicked(vtkProp3D t)
        {
            var result = false;

            if (t == polygonActor)
            {
                pickedState = 2;
                pointState = 0;
                result = true;
            }
            if (t == textActor.GetTextActor())
            {
                pickedState = 3;
                pointState = 0;
                result = true;

            }
            return result;
        }
        /// <summary>
        /// Called from the base SetTextPosition; anchors the leader line at the middle point and
        /// ends it at the label. Integer halving picks index 2 for both 4 and 5 points.
        /// </summary>
        protected override void UpdateLinePos()
        {
           
            var n = (int)polygonPoints.GetNumberOfPoints();
            if (n < 2) return;
            n /= 2;
 
            var midPos = polygonPoints.GetPoint(n);
            var tp = textActor.GetPosition();
            textLine.SetPoint1(midPos[0], midPos[1], midPos[2]);
            textLine.SetPoint2(tp[0], tp[1], tp[2]);
            textLine.Update();
            textLine.Update();
        }

    }


}
