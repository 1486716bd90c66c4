/*
 * Shows one vtkImageData as a 2D image, using the renderer, window and interactor held by
 * DisplayViewBase. The usual order is construction, InitDisplay to install the image interactor
 * style and hook its mouse events, SetImageData, InitActor, then ShowImage for the first view and
 * UpdateActor for later data. The mouse handlers report this window through
 * GetFocusRenderWindowAction, and a finished left drag shows the window/level text. Clear detaches
 * everything and nulls the fields, so an instance is not used again after it.
 */
using Kitware.VTK;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    public class SingleDisplay2D : DisplayViewBase
    {
        /// <summary>
        /// Set only by SetImageData and read by ShowImage and UpdateActor, which throw if it is
        /// still null.
        /// </summary>
        protected vtkImageData imageData;

        /// <summary>
        /// Created once in the constructor and added to the renderer by InitActor; window and level
        /// settings live on its property.
        /// </summary>
        protected vtkImageActor imageActor;

       protected vtkInteractorStyleImage styleImage;
    
        /// <summary>
        /// Creates only the style and the actor; nothing is attached to a renderer or interactor
        /// until InitDisplay and InitActor run.
        /// </summary>
        public SingleDisplay2D()
        {
            styleImage = vtkInteractorStyleImage.New();
            imageActor = vtkImageActor.New();
        }

        /// <summary>
        /// Requires windowInteractor and viewWindow from the base class to be set before it is
        /// called.
        /// </summary>
        public void InitDisplay()
        {
            // Add the custom style to the interactor
            windowInteractor.SetInteractorStyle(styleImage);

            // Add the observers to watch for particular events

            styleImage.LeftButtonReleaseEvt += ImageStyle_LeftButtonReleaseEvt;
            // An observer on a style event takes the place of the style's built-in handling for
            // that event, so each press handler below calls the matching On... method itself to
            // keep the default behavior.
            styleImage.LeftButtonPressEvt += ImageStyle_LeftButtonPressEvt;
            styleImage.LeftButtonReleaseEvt += ImageStyle_LeftButtonReleaseEvt;
            styleImage.RightButtonPressEvt += ImageStyle_RightButtonPressEvt;

            styleImage.MiddleButtonPressEvt += ImageStyle_MiddleButtonPressEvt;

            // The wheel handlers call no On... method, so the style's own wheel action does not
            // run while they are attached.
            styleImage.MouseWheelForwardEvt += ImageStyle_MouseWheelForwardEvt;
            styleImage.MouseWheelBackwardEvt += ImageStyle_MouseWheelBackwardEvt;


            viewWindow.Render();
        }
        /// <summary>
        /// Only stores the reference; nothing changes on screen until ShowImage or UpdateActor
        /// reads it.
        /// </summary>
        public void SetImageData(vtkImageData img)
        {
            imageData = img;
        }
        public void InitActor()
        {
            // HasViewProp returns 0 when the actor is absent, so repeated calls add it only once.
            if (windowRenderer.HasViewProp(imageActor) == 0) windowRenderer.AddActor(imageActor);
        }
      
        /// <summary>
        /// Feeds the stored image to the actor and fits the camera to it; call after SetImageData
        /// and InitActor. For a single 512 by 512 slice the extent is (0,511,0,511,0,0), so the
        /// whole slice is displayed.
        /// </summary>
        public void ShowImage()
        {
            // Give the image data to the mapper
            imageActor.SetInputData(imageData);

            // Get the extent of the data
            var displayExtents = imageData.GetExtent();

            // Give the extent of data to the mapper
            imageActor.SetDisplayExtent(displayExtents[0], displayExtents[1], displayExtents[2],
                                        displayExtents[3], displayExtents[4], displayExtents[5]);

            // Compute bounds of the data
            var bounds = imageData.GetBounds();

            // Reset the camera
            windowRenderer.ResetCameraClippingRange();
            // Fits the camera to the image's world bounds so the whole image is in view.
            windowRenderer.ResetCamera(bounds[0], bounds[1], bounds[2],
                                       bounds[3], bounds[4], bounds[5]);

            // Parallel projection keeps the image free of perspective scaling, as a flat 2D view
            // needs.
            windowRenderer.GetActiveCamera().SetParallelProjection(1);
            windowInteractor.Render();
        }
        /// <summary>
        /// Same input and extent steps as ShowImage, but the camera is left alone and nothing is
        /// rendered, so the current pan and zoom survive a data change and the caller renders
        /// afterwards.
        /// </summary>
        public void UpdateActor()
        {
            imageActor.SetInputData(imageData);

            // Get the extent of the data
            var displayExtents = imageData.GetExtent();

            // Give the extent of data to the mapper
            imageActor.SetDisplayExtent(displayExtents[0], displayExtents[1], displayExtents[2],
                                        displayExtents[3], displayExtents[4], displayExtents[5]);
        }
        public void Clear()
        {
            // Guarded like InitActor, so Clear also works when the actor was never added.
            if (windowRenderer.HasViewProp(imageActor) != 0)
                windowRenderer.RemoveActor(imageActor);

           inforText?.Clear();
            oritationText?.Clear();
            // With the style removed from the interactor, its events and the handlers hooked in
            // InitDisplay stop firing.
            windowInteractor.SetInteractorStyle(null);
            imageActor.GetMapper().RemoveAllInputs();

            // From here on every field the other methods use is null, so calling them afterwards
            // throws.
            imageData = null;
            imageActor = null;
            styleImage = null;
            windowRenderer = null;
            viewWindow = null;
            windowInteractor = null;
        }
        /// <summary>
        /// b follows VTK's int convention: 0 hides the image, nonzero shows it.
        /// </summary>
        public void SetImageVisible(int b)
        {
            imageActor.SetVisibility(b);
        }

        public vtkImageData GetImageData()
        {
            return imageData;
        }
        public vtkInteractorStyleImage GetInteractorStyle() { return styleImage; }
        public vtkImageActor GetImageActor() { return imageActor; }
        /// <summary>
        /// The level is the intensity mapped to mid-grey and the window is the intensity range
        /// spread across the grey scale; both take effect on the next render.
        /// </summary>
        public void SetColorLevel(double c)
        {
            imageActor.GetProperty().SetColorLevel(c);
        }
        public void SetColorWindow(double w)
        {
            imageActor.GetProperty().SetColorWindow(w);
        }

        #region 响应样式

        /// <summary>
        /// The style finishes its left drag first, so the window and level read next are the values
        /// it just set; they are shown with one decimal, e.g. window 400 and level 40 give "W/L:
        /// 400.0 40.0".
        /// </summary>
        private void ImageStyle_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            styleImage.OnLeftButtonUp();
            SetInforText(1, "W/L: " + imageActor.GetProperty().GetColorWindow().ToString("0.0") +
                                     " " + imageActor.GetProperty().GetColorLevel().ToString("0.0"));
            windowInteractor.Render();
        }
        /// <summary>
        /// Reports this window to the GetFocusRenderWindowAction listener, if one is set, before
        /// the style handles the press.
        /// </summary>
        private void ImageStyle_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);
            styleImage.OnLeftButtonDown();
        }
        private void ImageStyle_RightButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);
            styleImage.OnRightButtonDown();
        }
        private void ImageStyle_MiddleButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);
            styleImage.OnMiddleButtonDown();
        }
        
        /// <summary>
        /// Only reports focus; see InitDisplay for the wheel action.
        /// </summary>
        private void ImageStyle_MouseWheelForwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);
        }
        private void ImageStyle_MouseWheelBackwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);
        }
        #endregion

    }


}
