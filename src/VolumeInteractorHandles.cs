/*
 * Turns a left-button drag in a render window into window/level changes on a volume's color and
 * opacity transfer functions. EnableOn hooks press, release and move handlers onto the
 * interactor's current style. Press and release toggle a drag flag, and each move during a drag
 * sends its pixel deltas through UpdateWindowLevel, which rebuilds the functions, reassigns them
 * to the volume property and re-renders. Moves outside a drag go to the trackball camera style.
 */
using Kitware.VTK;
using System;

namespace Melvevan.WS.Renderer
{
    class VolumeInteractorHandles
    {
        #region Private Variables

        vtkRenderWindowInteractor renderWindowInteractor;

        vtkObject.vtkObjectEventHandler leftPressHandler;
        vtkObject.vtkObjectEventHandler leftReleaseHandler;
        vtkObject.vtkObjectEventHandler mouseMoveHandler;

        vtkInteractorStyleTrackballCamera styleCamera;
        vtkRenderer volumeRenderer;

        /// <summary>
        /// Set between a left-button press and its release; while it is set, mouse moves change
        /// window/level instead of reaching the camera style.
        /// </summary>
        Boolean isMove = false;

        vtkVolumeProperty volumeProperty = null;

        double[] currentEventPosition = new double[2];
        double[] lastEventPosition = new double[2];

        VolumeTransferFunction volumeTransfer = null;

        #endregion

        #region Public Methods

        /// <summary>
        /// Requires SetInteractor first. Each handler attaches only while its field is null, so
        /// repeated calls do not subscribe twice.
        /// </summary>
        public void EnableOn()
        {
            if (leftPressHandler == null)
            {
                leftPressHandler = new vtkObject.vtkObjectEventHandler(Volume_LeftButtonPressEvt);
                this.renderWindowInteractor.GetInteractorStyle().LeftButtonPressEvt += leftPressHandler;
            }
            if (leftReleaseHandler == null)
            {
                leftReleaseHandler = new vtkObject.vtkObjectEventHandler(Volume_LeftButtonReleaseEvt);
                this.renderWindowInteractor.GetInteractorStyle().LeftButtonReleaseEvt += leftReleaseHandler;
            }
            if (mouseMoveHandler == null)
            {
                mouseMoveHandler = new vtkObject.vtkObjectEventHandler(Volume_MouseMoveEvt);
                this.renderWindowInteractor.GetInteractorStyle().MouseMoveEvt += mouseMoveHandler;
            }
        }

        /// <summary>
        /// Nulling each field after detaching lets a later EnableOn attach again.
        /// </summary>
        public void EnableOff()
        {
            if (leftPressHandler != null)
            {
                this.renderWindowInteractor.GetInteractorStyle().LeftButtonPressEvt -= leftPressHandler;
                leftPressHandler = null;
            }
            if (leftReleaseHandler != null)
            {
                this.renderWindowInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= leftReleaseHandler;
                leftReleaseHandler = null;
            }
            if (mouseMoveHandler != null)
            {
                this.renderWindowInteractor.GetInteractorStyle().MouseMoveEvt -= mouseMoveHandler;
                mouseMoveHandler = null;
            }
        }

        public void SetVolumeTransfer(VolumeTransferFunction vtf)
        {
            this.volumeTransfer = vtf;
        }

        public void SetInteractor(vtkRenderWindowInteractor rwi)
        {
            this.renderWindowInteractor = rwi;
        }

        public void SetRenderer(vtkRenderer ren)
        {
            this.volumeRenderer = ren;
        }

        public void SetInteractorStyle(vtkInteractorStyleTrackballCamera its)
        {
            this.styleCamera = its;
        }

        public void SetVolumeProperty(vtkVolumeProperty vp)
        {
            this.volumeProperty = vp;
        }

        /// <summary>
        /// The w and l values are added to the stored window and level, not assigned. The transfer
        /// function, volume property and interactor must all be set before this runs.
        /// </summary>
        public void UpdateWindowLevel(double w,double l)
        {
            this.volumeTransfer.UpdateWindowLevel(w, l);
            this.volumeProperty.SetColor(this.volumeTransfer.GetColorFunction());
            this.volumeProperty.SetScalarOpacity(this.volumeTransfer.GetOpacityFunction());
            this.renderWindowInteractor.Render();
        }

        #endregion

        #region Private Methods

        private void Volume_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            isMove = true;
        }

        private void Volume_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Horizontal motion drives window and vertical motion drives level; for example, a
            // move from (100, 200) to (105, 198) raises the window by 5 and lowers the level by 2.
            if (isMove)
            {
                currentEventPosition[0] = this.renderWindowInteractor.GetEventPosition()[0];
                currentEventPosition[1] = this.renderWindowInteractor.GetEventPosition()[1];
                lastEventPosition[0] = this.renderWindowInteractor.GetLastEventPosition()[0];
                lastEventPosition[1] = this.renderWindowInteractor.GetLastEventPosition()[1];
                this.UpdateWindowLevel(currentEventPosition[0] - lastEventPosition[0], currentEventPosition[1] - lastEventPosition[1]);
                return;
            }
            // Without a drag, normal camera handling of the move still happens.
            this.styleCamera.OnMouseMove();
        }

        private void Volume_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            isMove = false;
        }

        #endregion
    }
}
