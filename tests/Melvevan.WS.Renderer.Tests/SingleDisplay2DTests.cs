/*
 * Sets up a SingleDisplay2D through its host calls in order: window, display, data, actor, image,
 * corner text, then window and level. It then checks the fitted camera, the window change made by
 * a left drag, and that Clear removes the image actor.
 */
using System;
using System.Drawing;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class SingleDisplay2DTests
    {
        [Fact]
        public void LeftDrag_OnTheShownImage_ChangesWindowAndWritesItInTheCorner()
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(200, 200) };
            SingleDisplay2D display = new SingleDisplay2D();
            display.SetRenderWindow(control.RenderWindow);
            display.InitDisplay();
            display.SetImageData(ViewHost.Volume(11, 6, 1, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => 100));
            display.InitActor();
            display.ShowImage();
            display.InforTextOn();
            display.SetColorWindow(100);
            display.SetColorLevel(50);
            vtkRenderer renderer = display.GetRenderer();
            // The 11 by 6 image spans 10 by 5 mm between pixel centres. The parallel scale is half
            // its diagonal, √125 / 2 ≈ 5.59.
            Assert.Equal(Math.Sqrt(10 * 10 + 5 * 5) / 2, renderer.GetActiveCamera().GetParallelScale(), 6);

            // A quarter of the width to the right: the window grows by its own size.
            ViewHost.Drag(display.GetInteractor(), new[] { 100, 100 }, new[] { 150, 100 });

            // The window of 100 grows by 100 to 200, while the level stays at 50.
            Assert.Equal("W/L: 200.0 50.0", display.GetCornerInforActor().GetLowRightText());

            vtkImageActor actor = display.GetImageActor();
            display.Clear();
            Assert.Equal(0, renderer.HasViewProp(actor));
        }
    }
}
