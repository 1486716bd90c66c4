/*
 * Lets a VTK render window switch between camera rotation and a window/level drag on a volume.
 * SetInteractor must run first, since EnableOn and every handler use the trackball-camera style it
 * fetches. SetVolumeTransfer and SetVolumeProperty must run before any drag in color mode, because
 * UpdateWindowLevel uses both. EnableOn hooks five mouse handlers on the style and EnableOff
 * removes them. With ColorOn, a left-button drag turns each mouse move into a pixel delta that is
 * passed to the transfer function and copied into the volume property before a render; otherwise
 * the handlers forward to the style's own camera methods.
 */
using Kitware.VTK;
using vtkObject = Kitware.VTK.vtkObject;

namespace Melvevan.WS.Renderer
{
    public class VolumeViewControl
    {
        /// <summary>
        /// A non-null handler field means that handler is currently subscribed; EnableOn and
        /// EnableOff rely on this to avoid subscribing or removing it twice.
        /// </summary>
        vtkObject.vtkObjectEventHandler leftPressHandler, leftReleaseHandler, rightReleaseHandler, rightPressHandler, mouseMoveHandler;
        /// <summary>
        /// True only between a left press made in color mode and the next left release.
        /// </summary>
        bool isMove;
        vtkInteractorStyleTrackballCamera styleCamera;
        vtkRenderWindowInteractor windowInteractor;
        vtkVolumeProperty volumeProperty;
        VolumeTransferFunction volumeTransfer;
        bool color;

        double[] currentEventPosition = new double[2];
        double[] lastEventPosition = new double[2];

        public VolumeViewControl()
        {

        }

        public void SetInteractor(vtkRenderWindow rw)
        {
            windowInteractor = rw.GetInteractor();
            // The cast throws if the interactor's style is not a
            // vtkInteractorStyleTrackballCamera.
            styleCamera = (vtkInteractorStyleTrackballCamera)windowInteractor.GetInteractorStyle();
        }

        public void SetVolumeTransfer(VolumeTransferFunction vtf)
        {
            volumeTransfer = vtf;
        }

        public void SetVolumeProperty(vtkVolumeProperty vp)
        {
            volumeProperty = vp;
        }

        /// <summary>
        /// Calling this twice adds no second subscription, because each handler is created and
        /// attached only while its field is null.
        /// </summary>
        public void EnableOn()
        {
            if (leftPressHandler == null)
            {
                leftPressHandler = new vtkObject.vtkObjectEventHandler(View_LeftButtonPressEvt);
                styleCamera.LeftButtonPressEvt += leftPressHandler;
            }
            if (leftReleaseHandler == null)
            {
                leftReleaseHandler = new vtkObject.vtkObjectEventHandler(View_LeftButtonReleaseEvt);
                styleCamera.LeftButtonReleaseEvt += leftReleaseHandler;
            }
            if (rightReleaseHandler == null)
            {
                rightReleaseHandler = new vtkObject.vtkObjectEventHandler(View_RightButtonReleaseEvt);
                styleCamera.RightButtonReleaseEvt += rightReleaseHandler;
            }
            if (rightPressHandler == null)
            {
                rightPressHandler = new vtkObject.vtkObjectEventHandler(View_RightButtonPressEvt);
                styleCamera.RightButtonPressEvt += rightPressHandler;
            }
            if (mouseMoveHandler == null)
            {
                mouseMoveHandler = new vtkObject.vtkObjectEventHandler(View_MouseMoveEvt);
                styleCamera.MouseMoveEvt += mouseMoveHandler;
            }
        }

        /// <summary>
        /// Setting each field back to null lets a later EnableOn subscribe again.
        /// </summary>
        public void EnableOff()
        {
            if (leftPressHandler != null)
            {
                styleCamera.LeftButtonPressEvt -= leftPressHandler;
                leftPressHandler = null;
            }
            if (leftReleaseHandler != null)
            {
                styleCamera.LeftButtonReleaseEvt -= leftReleaseHandler;
                leftReleaseHandler = null;
            }
            if (rightPressHandler != null)
            {
                styleCamera.RightButtonPressEvt -= rightPressHandler;
                rightPressHandler = null;
            }
            if (rightReleaseHandler != null)
            {
                styleCamera.RightButtonReleaseEvt -= rightReleaseHandler;
                rightReleaseHandler = null;
            }
            if (mouseMoveHandler != null)
            {
                styleCamera.MouseMoveEvt -= mouseMoveHandler;
                mouseMoveHandler = null;
            }
        }

        public void ColorOn()
        {
            color = true;
        }

        public void ColorOff()
        {
            color = false;
        }

        /// <summary>
        /// w and l arrive as pixel deltas from the mouse handler or from outside callers. After the
        /// transfer function updates, its color and opacity functions are set on the property and
        /// the window is rendered at once.
        /// </summary>
        public void UpdateWindowLevel(double w, double l)
        {
            volumeTransfer.UpdateWindowLevel(w, l);
            volumeProperty.SetColor(volumeTransfer.GetColorFunction());
            volumeProperty.SetScalarOpacity(volumeTransfer.GetOpacityFunction());
            windowInteractor.Render();
        }

        /// <summary>
        /// Dragging only starts if color mode is on at press time. Turning ColorOff during a drag
        /// does not stop it until the button is released. With color mode off the style's own
        /// left-button handling runs, so the camera rotates.
        /// </summary>
        private void View_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            if (color)
            {
                isMove = true;
            }
            else
            {
                styleCamera.OnLeftButtonDown();
            }
        }

        /// <summary>
        /// Releasing always ends the drag and forwards the release to the style, even when the
        /// press was consumed in color mode.
        /// </summary>
        private void View_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            isMove = false;
            styleCamera.OnLeftButtonUp();
        }

        /// <summary>
        /// A right press is forwarded as a left press, so right-button drags drive the style's
        /// left-button camera behavior whatever the color mode.
        /// </summary>
        private void View_RightButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            styleCamera.OnLeftButtonDown();
        }

        private void View_RightButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            styleCamera.OnLeftButtonUp();
        }

        /// <summary>
        /// Example: a move from (100, 50) to (104, 47) calls UpdateWindowLevel(4, -3). Returning
        /// early skips the style's OnMouseMove, so the camera stays still during a color drag.
        /// </summary>
        private void View_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            if (isMove)
            {
                currentEventPosition[0] = windowInteractor.GetEventPosition()[0];
                currentEventPosition[1] = windowInteractor.GetEventPosition()[1];
                lastEventPosition[0] = windowInteractor.GetLastEventPosition()[0];
                lastEventPosition[1] = windowInteractor.GetLastEventPosition()[1];
                UpdateWindowLevel(currentEventPosition[0] - lastEventPosition[0], currentEventPosition[1] - lastEventPosition[1]);
                return;
            }
            styleCamera.OnMouseMove();
        }


    }
}
