/*
 * Shows a single marked point: a filled 36-sided disk of radius 2 plus a label placed 3 units up
 * and right of it. InitPoint attaches the disk mapper, and windowRenderer must be set before
 * InitActor or Clear has any effect.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class PixelToolActor : ToolActorBase
    {
        protected vtkActor pixelActor;

        public PixelToolActor()
        {
            actorType = ToolActorType.Point;

            // The actor is created before InitPoint, which attaches the disk mapper to it.
            pixelActor = vtkActor.New();
            InitPoint();
            // The label is never pickable, so picks land only on the disk; SetPickable below
            // changes the disk alone.
            textActor.SetPickable(0);
        }

        public void InitActor()
        {
            if(windowRenderer==null)
            {
                return;
            }
            windowRenderer.AddActor(textActor.GetTextActor());
            windowRenderer.AddActor(pixelActor);
        }

        public void SetVisible(int b)
        {
            textActor.SetVisible(b);
            pixelActor.SetVisibility(b);
        }

        public vtkActor GetActor()
        {
            return pixelActor;
        }

        public void SetColor(double[] c)
        {
            pixelActor.GetProperty().SetColor(c[0], c[1], c[2]);
            textActor.SetColor(c[0], c[1], c[2]);
        }

        public void SetPickable(int v)
        {
            pixelActor.SetPickable(v);
        }

        /// <summary>
        /// Example: a point at (10, 20, 0) puts the label at (13, 23, 0).
        /// </summary>
        public void SetPosition(double x,double y,double z)
        {
            textActor.SetPosition(x + 3, y + 3, z);
            pixelActor.SetPosition(x, y, z);
        }

        public void Clear()
        {
            if(windowRenderer==null)
            {
                return;
            }
            windowRenderer.RemoveActor(textActor.GetTextActor());
            windowRenderer.RemoveActor(pixelActor);
        }

        protected void InitPoint()
        {
            vtkRegularPolygonSource regularPointSource = vtkRegularPolygonSource.New();
            regularPointSource.SetCenter(0, 0, 0);
            regularPointSource.SetNumberOfSides(36);
            regularPointSource.SetRadius(2);
            vtkPolyDataMapper pixelMapper = vtkPolyDataMapper.New();
            pixelMapper.SetInputConnection(regularPointSource.GetOutputPort());
            pixelMapper.Update();
            pixelActor.SetMapper(pixelMapper);
        }
        
    }
}
