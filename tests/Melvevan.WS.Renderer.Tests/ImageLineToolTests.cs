using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class ImageLineToolTests
    {
        [Fact]
        public void Drag_OnTheView_DrawsALineLabelledWithItsLengthInMm()
        {
            vtkImageData volume = ViewHost.Volume(40, 40, 3, new[] { 0.5, 0.5, 1.0 }, (x, y, z) => 100);
            DisplayView2D view = ViewHost.Show2D(volume);
            ImageLineTool tool = new ImageLineTool();
            tool.SetInteractor(view.GetInteractor());
            tool.SetImageActor(view.GetImageActor(0).GetMaskReslice());
            tool.SetVTKImageActor(view.GetImageActor(0).GetImageActor());
            tool.EnableOn();

            ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 2, 2), ViewHost.ToDisplay(view, 14, 11));

            LineToolActor line = Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber()));
            Assert.Equal(15.0, line.GetLength(), 0);
        }
    }
}
