/*
 * Holds the state shared by 2D image tools: the renderer taken from the inherited interactor, the
 * image data, the reslice that supplies the current slice number, RGB colors in the range 0 to 1
 * (default green, selected cyan) and the z heights used when placing tool geometry. Derived tools
 * read these fields directly in their mouse handlers.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class ImageToolBase2D : ToolBase
    {
        protected double[] defaultColor = { 0.0f, 1.0f, 0.0f };
        protected double[] selectedColor = { 0.0f, 1.0f, 1.0f };
        protected double[] backColor = { 0.0f, 0.0f, 0.0f };
        protected vtkRenderer windowRenderer;
        protected OperationToolState toolState;
        protected vtkImageData imageData;
        public ImageDataReslice imageActor;
        protected vtkImageActor dicomActor;
        protected int plane = 2;
        /// <summary>
        /// In the spline tool, line points are placed at actorHeight and labels at the higher
        /// pointHeight.
        /// </summary>
        protected double actorHeight = 3.0f;
        protected double pointHeight = 5.0f;
        protected double backActorHeight = 1.0f;
        protected double backPointHeight = 2.0f;

        /// <summary>
        /// Uses the first renderer of the interactor's render window. Call this before any mouse
        /// event reaches a derived tool, because the handlers pick and add actors through
        /// windowRenderer.
        /// </summary>
        public void SetInteractor(vtkRenderWindowInteractor itr)
        {
            windowInteractor = itr;
            this.windowRenderer = itr.GetRenderWindow().GetRenderers().GetFirstRenderer();
        }

        public OperationToolState GetToolState()
        {
            return toolState;
        }

        public void SetImageData(vtkImageData img)
        {
            imageData = img;
        }

        public void SetPlaneNumber(int n)
        {
            plane = n;
        }

        public void SetImageActor(ImageDataReslice reslice)
        {
            imageActor = reslice;
        }

        public void SetVTKImageActor(vtkImageActor actor)
        {
            dicomActor = actor;
        }
    }
}
