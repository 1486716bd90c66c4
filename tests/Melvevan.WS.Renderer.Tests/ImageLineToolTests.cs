/*
 * Draws lines with ImageLineTool on a 2D view. The tests check that each line is kept per slice,
 * measured in millimetres, labelled with that length, and given end handles that can be dragged to
 * re-measure it. DrawLine wires the tool to the view's mask reslice and image actor before
 * enabling it, then draws one line by dragging.
 */
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class ImageLineToolTests
    {
        /// <summary>
        /// Draws on a 40 x 40 x 3 volume at 0.5 mm in-plane spacing. The drag from (2, 2) to (14,
        /// 11) in world units spans 12 by 9, so it is 15 mm long.
        /// </summary>
        private static ImageLineTool DrawLine(out DisplayView2D view)
        {
            vtkImageData volume = ViewHost.Volume(40, 40, 3, new[] { 0.5, 0.5, 1.0 }, (x, y, z) => 100);
            view = ViewHost.Show2D(volume);
            ImageLineTool tool = new ImageLineTool();
            tool.SetInteractor(view.GetInteractor());
            tool.SetImageActor(view.GetImageActor(0).GetMaskReslice());
            tool.SetVTKImageActor(view.GetImageActor(0).GetImageActor());
            tool.EnableOn();

            ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 2, 2), ViewHost.ToDisplay(view, 14, 11));
            return tool;
        }

        [Fact]
        public void Drag_OnTheView_DrawsALineLabelledWithItsLengthInMm()
        {
            ImageLineTool tool = DrawLine(out DisplayView2D view);

            LineToolActor line = Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber()));
            Assert.Equal(15.0, line.GetLength(), 0);
            Assert.Contains("15.0mm", ToolTests.Labels(view));
        }

        [Fact]
        public void Drag_PutsBothEndHandlesAtOneHeight()
        {
            DrawLine(out DisplayView2D view);

            // Both end handles of the drawn line lie at height 5.
            Assert.Equal(new[] { 5.0, 5 }, ToolTests.RaisedActorHeights(view));
        }

        [Fact]
        public void DraggingAnEndPoint_RelabelsTheLineWithItsNewLength()
        {
            ImageLineTool tool = DrawLine(out DisplayView2D view);
            int[] end = ViewHost.ToDisplay(view, 14, 11);

            // Moving onto the end point first lets the drag that follows pick the handle up
            // instead of starting a new line.
            ViewHost.Move(view.GetInteractor(), end);
            ViewHost.Drag(view.GetInteractor(), end, ViewHost.ToDisplay(view, 14, 2));

            // The end moves to (14, 2), so the line spans 12 by 0 and measures 12 mm.
            Assert.Equal(12.0, Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber())).GetLength(), 0);
            Assert.Equal(new[] { "12.0mm" }, ToolTests.Labels(view));
        }
    }
}
