// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): the window
// interactor, the interactor styles with their default mouse behaviour, and the orientation
// marker widget (keeps nothing).
using System;

namespace Kitware.VTK
{
    public class vtkRenderWindowInteractor : vtkObject
    {
        private vtkRenderWindow renderWindow;
        private vtkInteractorStyle style;
        private int[] eventPosition = { 0, 0 };
        private int[] lastEventPosition = { 0, 0 };

        public vtkRenderWindowInteractor()
        {
            SetInteractorStyle(vtkInteractorStyleTrackballCamera.New());
        }

        public static vtkRenderWindowInteractor New()
        {
            return new vtkRenderWindowInteractor();
        }

        public void SetRenderWindow(vtkRenderWindow window)
        {
            if (renderWindow == window)
                return;
            renderWindow = window;
            window?.SetInteractor(this);
        }

        public vtkRenderWindow GetRenderWindow()
        {
            return renderWindow;
        }

        public void SetInteractorStyle(vtkInteractorStyle s)
        {
            style = s;
            s?.SetInteractor(this);
        }

        public vtkInteractorStyle GetInteractorStyle()
        {
            return style;
        }

        /// <summary>Keeps the previous position for GetLastEventPosition.</summary>
        public void SetEventPosition(int x, int y)
        {
            lastEventPosition = eventPosition;
            eventPosition = new[] { x, y };
        }

        public int[] GetEventPosition()
        {
            return (int[])eventPosition.Clone();
        }

        public int[] GetLastEventPosition()
        {
            return (int[])lastEventPosition.Clone();
        }

        public int[] GetSize()
        {
            return renderWindow?.GetSize() ?? new[] { 0, 0 };
        }

        public void Initialize()
        {
        }

        public void Start()
        {
        }

        public void Render()
        {
            renderWindow?.Render();
        }

        public void LeftButtonPressEvent() { Dispatch(vtkEventIds.LeftButtonPress); }
        public void LeftButtonReleaseEvent() { Dispatch(vtkEventIds.LeftButtonRelease); }
        public void MiddleButtonPressEvent() { Dispatch(vtkEventIds.MiddleButtonPress); }
        public void MiddleButtonReleaseEvent() { Dispatch(vtkEventIds.MiddleButtonRelease); }
        public void RightButtonPressEvent() { Dispatch(vtkEventIds.RightButtonPress); }
        public void RightButtonReleaseEvent() { Dispatch(vtkEventIds.RightButtonRelease); }
        public void MouseMoveEvent() { Dispatch(vtkEventIds.MouseMove); }
        public void MouseWheelForwardEvent() { Dispatch(vtkEventIds.MouseWheelForward); }
        public void MouseWheelBackwardEvent() { Dispatch(vtkEventIds.MouseWheelBackward); }

        /// <summary>
        /// Raises the event here, then on the style: its subscribers when it has any for that
        /// event, else its default behaviour.
        /// </summary>
        private void Dispatch(uint eventId)
        {
            InvokeEvent(eventId);
            if (style == null)
                return;
            if (style.HasObserver(eventId))
                style.InvokeEvent(eventId);
            else
                style.HandleDefault(eventId);
        }
    }

    /// <summary>
    /// Base style: finds the renderer under the pointer and keeps the state of a drag; its own
    /// defaults do nothing.
    /// </summary>
    public class vtkInteractorStyle : vtkObject
    {
        protected enum DragState { None, Rotate, Pan, Zoom, WindowLevel }

        protected vtkRenderWindowInteractor Interactor;
        protected vtkRenderer CurrentRenderer;
        protected DragState State;

        public void SetInteractor(vtkRenderWindowInteractor iren)
        {
            Interactor = iren;
        }

        /// <summary>The renderer of the window whose viewport holds (x, y); else its first.</summary>
        public void FindPokedRenderer(int x, int y)
        {
            vtkRendererCollection renderers = Interactor?.GetRenderWindow()?.GetRenderers();
            if (renderers == null)
                return;
            CurrentRenderer = renderers.GetFirstRenderer();
            for (int i = 0; i < renderers.GetNumberOfItems(); i++)
            {
                vtkRenderer r = (vtkRenderer)renderers.GetItemAsObject(i);
                int[] o = r.GetOrigin(), s = r.GetSize();
                if (x >= o[0] && x < o[0] + s[0] && y >= o[1] && y < o[1] + s[1])
                    CurrentRenderer = r;
            }
        }

        internal void HandleDefault(uint eventId)
        {
            switch (eventId)
            {
                case vtkEventIds.LeftButtonPress: OnLeftButtonDown(); break;
                case vtkEventIds.LeftButtonRelease: OnLeftButtonUp(); break;
                case vtkEventIds.MiddleButtonPress: OnMiddleButtonDown(); break;
                case vtkEventIds.MiddleButtonRelease: OnMiddleButtonUp(); break;
                case vtkEventIds.RightButtonPress: OnRightButtonDown(); break;
                case vtkEventIds.RightButtonRelease: OnRightButtonUp(); break;
                case vtkEventIds.MouseMove: OnMouseMove(); break;
                case vtkEventIds.MouseWheelForward: OnMouseWheelForward(); break;
                case vtkEventIds.MouseWheelBackward: OnMouseWheelBackward(); break;
            }
        }

        public virtual void OnLeftButtonDown() { }
        public virtual void OnLeftButtonUp() { }
        public virtual void OnMiddleButtonDown() { }
        public virtual void OnMiddleButtonUp() { }
        public virtual void OnRightButtonDown() { }
        public virtual void OnRightButtonUp() { }
        public virtual void OnMouseMove() { }
        public virtual void OnMouseWheelForward() { }
        public virtual void OnMouseWheelBackward() { }

        /// <summary>Starts a drag in the renderer under the pointer.</summary>
        protected void StartState(DragState state)
        {
            if (Interactor == null)
                return;
            int[] p = Interactor.GetEventPosition();
            FindPokedRenderer(p[0], p[1]);
            if (CurrentRenderer != null)
                State = state;
        }

        /// <summary>Ends the drag if it is the one named.</summary>
        protected void EndState(DragState state)
        {
            if (State == state)
                State = DragState.None;
        }

        /// <summary>Pointer motion since the last event, in pixels (y up).</summary>
        protected int[] Motion()
        {
            int[] p = Interactor.GetEventPosition(), last = Interactor.GetLastEventPosition();
            return new[] { p[0] - last[0], p[1] - last[1] };
        }

        /// <summary>Moves the camera so that the scene follows the pointer.</summary>
        protected void Pan()
        {
            vtkCamera cam = CurrentRenderer.GetActiveCamera();
            double z = CurrentRenderer.WorldToDisplay(cam.GetFocalPoint())[2];
            int[] p = Interactor.GetEventPosition(), last = Interactor.GetLastEventPosition();
            double[] delta = Vec.Sub(CurrentRenderer.DisplayToWorld(last[0], last[1], z), CurrentRenderer.DisplayToWorld(p[0], p[1], z));
            cam.SetFocalPoint(Vec.Add(cam.GetFocalPoint(), delta));
            cam.SetPosition(Vec.Add(cam.GetPosition(), delta));
        }

        /// <summary>Zooms (parallel) or dollies (perspective) by the factor.</summary>
        protected void ZoomBy(double factor)
        {
            vtkCamera cam = CurrentRenderer.GetActiveCamera();
            if (cam.GetParallelProjection() != 0)
                cam.Zoom(factor);
            else
                cam.Dolly(factor);
        }

        /// <summary>Zoom by the vertical motion: up zooms in, a tenth of the height by 1.1.</summary>
        protected void ZoomByMotion()
        {
            int height = Math.Max(CurrentRenderer.GetSize()[1], 1);
            ZoomBy(Math.Pow(1.1, 10.0 * Motion()[1] / height));
        }

        protected void Wheel(double factor)
        {
            StartState(DragState.None);
            if (CurrentRenderer != null)
                ZoomBy(factor);
        }
    }

    /// <summary>Left drag turns the camera, middle drag pans, right drag and the wheel zoom.</summary>
    public class vtkInteractorStyleTrackballCamera : vtkInteractorStyle
    {
        public static vtkInteractorStyleTrackballCamera New()
        {
            return new vtkInteractorStyleTrackballCamera();
        }

        public override void OnLeftButtonDown() { StartState(DragState.Rotate); }
        public override void OnLeftButtonUp() { EndState(DragState.Rotate); }
        public override void OnMiddleButtonDown() { StartState(DragState.Pan); }
        public override void OnMiddleButtonUp() { EndState(DragState.Pan); }
        public override void OnRightButtonDown() { StartState(DragState.Zoom); }
        public override void OnRightButtonUp() { EndState(DragState.Zoom); }
        public override void OnMouseWheelForward() { Wheel(1.1); }
        public override void OnMouseWheelBackward() { Wheel(1 / 1.1); }

        public override void OnMouseMove()
        {
            switch (State)
            {
                case DragState.Rotate: Rotate(); break;
                case DragState.Pan: Pan(); break;
                case DragState.Zoom: ZoomByMotion(); break;
            }
        }

        /// <summary>A drag across the whole renderer turns the scene by 200 degrees.</summary>
        private void Rotate()
        {
            int[] size = CurrentRenderer.GetSize(), d = Motion();
            vtkCamera cam = CurrentRenderer.GetActiveCamera();
            cam.Azimuth(-200.0 * d[0] / Math.Max(size[0], 1));
            cam.Elevation(-200.0 * d[1] / Math.Max(size[1], 1));
            cam.OrthogonalizeViewUp();
        }
    }

    /// <summary>
    /// Left drag changes the window (horizontal) and level (vertical) of the current image's
    /// property, middle drag pans, right drag and the wheel zoom.
    /// </summary>
    public class vtkInteractorStyleImage : vtkInteractorStyleTrackballCamera
    {
        private int currentImageNumber = -1;
        private vtkImageProperty currentImageProperty;
        private int[] windowLevelStart;
        private double initialWindow;
        private double initialLevel;

        public static new vtkInteractorStyleImage New()
        {
            return new vtkInteractorStyleImage();
        }

        /// <summary>
        /// The pickable image actor used for window/level, counted back to front from 0, or front
        /// to back from -1 (the default, the frontmost image).
        /// </summary>
        public void SetCurrentImageNumber(int n)
        {
            currentImageNumber = n;
            Modified();
        }

        public override void OnLeftButtonDown()
        {
            StartState(DragState.WindowLevel);
            if (State != DragState.WindowLevel)
                return;
            currentImageProperty = FindImageProperty();
            if (currentImageProperty == null)
            {
                State = DragState.None;
                return;
            }
            windowLevelStart = Interactor.GetEventPosition();
            initialWindow = currentImageProperty.GetColorWindow();
            initialLevel = currentImageProperty.GetColorLevel();
        }

        public override void OnLeftButtonUp()
        {
            EndState(DragState.WindowLevel);
        }

        public override void OnMouseMove()
        {
            if (State == DragState.WindowLevel)
                WindowLevel();
            else
                base.OnMouseMove();
        }

        /// <summary>
        /// A drag across the whole renderer changes the window by four times its starting size
        /// (right widens) and the level by as much (up lowers it); the window stays above 0.01.
        /// </summary>
        private void WindowLevel()
        {
            int[] size = CurrentRenderer.GetSize(), p = Interactor.GetEventPosition();
            double dx = (p[0] - windowLevelStart[0]) / (double)Math.Max(size[0], 1);
            double dy = (p[1] - windowLevelStart[1]) / (double)Math.Max(size[1], 1);
            double scale = Math.Max(Math.Abs(initialWindow), 0.01);
            currentImageProperty.SetColorWindow(Math.Max(initialWindow + 4 * dx * scale, 0.01));
            currentImageProperty.SetColorLevel(initialLevel - 4 * dy * scale);
        }

        private vtkImageProperty FindImageProperty()
        {
            var images = new System.Collections.Generic.List<vtkImageActor>();
            foreach (vtkProp p in CurrentRenderer.Props)
            {
                if (p is vtkImageActor image && image.GetPickable() != 0)
                    images.Add(image);
            }
            int i = currentImageNumber >= 0 ? currentImageNumber : images.Count + currentImageNumber;
            return i >= 0 && i < images.Count ? images[i].GetProperty() : null;
        }
    }

    /// <summary>Shows a marker prop in a corner viewport of the interactor's window; keeps nothing.</summary>
    public class vtkOrientationMarkerWidget : vtkObject
    {
        public static vtkOrientationMarkerWidget New()
        {
            return new vtkOrientationMarkerWidget();
        }

        public void SetOrientationMarker(vtkProp prop)
        {
            Modified();
        }

        public void SetInteractor(vtkRenderWindowInteractor iren)
        {
            Modified();
        }

        public void SetEnabled(int e)
        {
            Modified();
        }

        public void EnabledOn()
        {
            SetEnabled(1);
        }

        public void EnabledOff()
        {
            SetEnabled(0);
        }

        public void SetInteractive(int i)
        {
            Modified();
        }
    }
}
