// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the Windows
// Forms control that holds a render window with one renderer and an interactor, sized as the
// control, and passes its mouse input to the interactor with y counted from the bottom.
using System.Windows.Forms;

namespace Kitware.VTK
{
    /// <summary>
    /// Only mouse input reaches the interactor here. In ActiViz the interactor also receives key
    /// presses.
    /// </summary>
    public class RenderWindowControl : UserControl
    {
        private readonly vtkRenderWindow renderWindow = vtkRenderWindow.New();

        public RenderWindowControl()
        {
            renderWindow.AddRenderer(vtkRenderer.New());
            renderWindow.SetInteractor(vtkRenderWindowInteractor.New());
            renderWindow.SetSize(Width, Height);
        }

        public vtkRenderWindow RenderWindow
        {
            get { return renderWindow; }
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            renderWindow.SetSize(Width, Height);
        }

        private vtkRenderWindowInteractor Position(MouseEventArgs e)
        {
            vtkRenderWindowInteractor iren = renderWindow.GetInteractor();
            iren.SetEventPosition(e.X, Height - 1 - e.Y);
            return iren;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            vtkRenderWindowInteractor iren = Position(e);
            if (e.Button == MouseButtons.Left)
                iren.LeftButtonPressEvent();
            else if (e.Button == MouseButtons.Middle)
                iren.MiddleButtonPressEvent();
            else if (e.Button == MouseButtons.Right)
                iren.RightButtonPressEvent();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            vtkRenderWindowInteractor iren = Position(e);
            if (e.Button == MouseButtons.Left)
                iren.LeftButtonReleaseEvent();
            else if (e.Button == MouseButtons.Middle)
                iren.MiddleButtonReleaseEvent();
            else if (e.Button == MouseButtons.Right)
                iren.RightButtonReleaseEvent();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Position(e).MouseMoveEvent();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            vtkRenderWindowInteractor iren = Position(e);
            if (e.Delta > 0)
                iren.MouseWheelForwardEvent();
            else if (e.Delta < 0)
                iren.MouseWheelBackwardEvent();
        }
    }
}
