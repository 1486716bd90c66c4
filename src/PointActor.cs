/*
 * Wraps one VTK disk actor used as a drag handle: a 36-sided polygon of radius 2 built at the
 * origin and placed by the actor's position, so GetPosition returns the handle's location.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class PointActor
    {

        private vtkActor pointActor;
        private vtkRegularPolygonSource pointSource;
        public PointActor()
        {
            pointSource = vtkRegularPolygonSource.New();
            pointSource.SetCenter(0, 0, 0);
            pointSource.SetNumberOfSides(36);
            pointSource.SetRadius(2);
            pointActor = vtkActor.New();
            vtkPolyDataMapper pointMapper = vtkPolyDataMapper.New();
            pointMapper.SetInputConnection(pointSource.GetOutputPort());
            pointMapper.Update();
            pointActor.SetMapper(pointMapper);
        }

        public vtkActor GetActor()
        {
            return pointActor;
        }

        public void SetColor(double r, double g, double b)
        {
            pointActor.GetProperty().SetColor(r, g, b);
        }

        /// <summary>
        /// Changes the source the mapper reads, so the new radius shows on the next render; the
        /// position is unaffected.
        /// </summary>
        public void SetRadius(double d)
        {
            pointSource.SetRadius(d);
        }

        public void SetPickable(int b)
        {
            pointActor.SetPickable(b);
        }

        public void SetOpacity(double b)
        {
            pointActor.GetProperty().SetOpacity(b);
        }

        public void SetPosition(double x, double y, double z)
        {
            pointActor.SetPosition(x, y, z);
        }

        /// <summary>
        /// Marks the actor modified so VTK redraws it.
        /// </summary>
        public void Update()
        {
            pointActor.Modified();
        }

        public double[] GetPosition()
        {
            return pointActor.GetPosition();
        }

        public void SetVisible(int v)
        {
            pointActor.SetVisibility(v);
        }
    }
}
