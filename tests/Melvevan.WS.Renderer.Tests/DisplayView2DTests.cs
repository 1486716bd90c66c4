/*
 * Drives DisplayView2D, set up by ViewHost, over a synthetic volume whose voxel value spells its
 * position, so each pixel read from the view's current 2D output shows which voxel it came from.
 * The tests cover slice stepping, a lookup-table overlay, a mask that follows the slice, and
 * camera zoom, roll and reset. They also cover slab blending, an oblique reslice plane, the
 * right-click menu, double-click timing and scout stepping.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class DisplayView2DTests
    {
        // 6 x 5 x 5 voxels of spacing 1, value x + 10 y + 100 z.
        private static vtkImageData Volume()
        {
            // For example, voxel (2, 3, 2) reads 232.
            return ViewHost.Volume(6, 5, 5, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => (short)(x + 10 * y + 100 * z));
        }

        private static double Pixel(DisplayView2D view, int i, int j)
        {
            return view.GetInputData().GetScalarComponentAsDouble(i, j, 0, 0);
        }

        [Fact]
        public void ShowImage_ThenSteppingSlices_ShowsEachAxialPlane()
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            // Five slices give 0 to 4, and the view opens at the middle one, 2, where pixel (2, 3)
            // is 2 + 30 + 200. From 4, two steps back and one forward below end on 3.
            Assert.Equal(4, view.GetSliceMax());
            Assert.Equal(2, view.GetSliceNumber());
            Assert.Equal(232, Pixel(view, 2, 3));

            view.SetSliceNumber(4);
            Assert.Equal(432, Pixel(view, 2, 3));
            view.PreSlice();
            view.PreSlice();
            view.NextSlice();
            Assert.Equal(3, view.GetSliceNumber());
            Assert.Equal(332, Pixel(view, 2, 3));
        }

        [Fact]
        public void LutOverlay_OpensAtTheSliceWhileWindowLevelStaysOnTheBaseImage()
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            view.SetColorWindow(400);
            view.SetColorLevel(40);
            view.SetSliceNumber(3);
            vtkLookupTable lut = vtkLookupTable.New();

            // The overlay's values equal z, so reading 3 below shows it opened at the slice
            // already shown; the window and level set earlier stay on the base image.
            view.ShowImage(ViewHost.Volume(6, 5, 5, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => (short)z), lut);

            Assert.Equal(400, view.GetColorWindow());
            Assert.Equal(40, view.GetColorLevel());
            ImageActor overlay = view.GetImageActor(1);
            Assert.Same(lut, overlay.GetImageActor().GetProperty().GetLookupTable());
            Assert.Equal(3, overlay.GetImageActor().GetProperty().GetColorWindow());
            Assert.Equal(0, overlay.GetImageActor().GetPickable());
            Assert.Equal(3, overlay.GetInputData().GetScalarComponentAsDouble(1, 1, 0, 0));
        }

        [Fact]
        public void AddMaskData_StartsAtTheImageSliceAndStepsWithIt()
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            view.SetSliceNumber(1);
            view.AddMaskData(ViewHost.Volume(6, 5, 5, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => (short)(z * 1000)), 1, 0, 0);

            // The mask was added while slice 1 showed; one step of the view takes it to 2, where
            // every voxel is 2000.
            view.NextSlice();

            ImageDataReslice mask = view.GetMaskCollection().GetActorAt(0).GetMaskReslice();
            Assert.Equal(2, mask.GetSliceNumber());
            Assert.Equal(2000, mask.GetOutput().GetScalarComponentAsDouble(4, 4, 0, 0));
        }

        [Fact]
        public void ZoomRollAndReset_MoveTheCamera()
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            // The slice spans 5 x 4 between its outer voxel centres, and half its diagonal, about
            // 3.20, is the opening parallel scale. Zoom 2 halves it, and after Reset it is that
            // value divided by 1.3.
            double fitted = Math.Sqrt(5 * 5 + 4 * 4) / 2; // half the diagonal of the 5 x 4 slice

            view.Zoom(2);
            view.RollCamera(30);
            Assert.Equal(fitted / 2, view.GetParallelScale(), 6);
            Assert.Equal(30, view.GetRenderer().GetActiveCamera().GetRoll(), 6);

            view.ResetRollCamera();
            view.Reset();
            Assert.Equal(0, view.GetRenderer().GetActiveCamera().GetRoll(), 6);
            Assert.Equal(fitted / 1.3, view.GetParallelScale(), 6);
        }

        [Theory]
        [InlineData("mean", 211)]
        [InlineData("mip", 311)]
        [InlineData("min", 111)]
        public void Slab_OfThreeSlices_BlendsTheVoxelsItCovers(string mode, double expected)
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            view.SetSliceThickness(3);
            if (mode == "mip")
                view.SetModeToMIP();
            else if (mode == "min")
                view.SetModeToMin();
            else
                view.SetModeToMean();

            // Thickness 3 around slice 2 covers z = 1, 2, 3, where pixel (1, 1) holds 111, 211 and
            // 311: their mean is 211, maximum 311 and minimum 111.
            Assert.Equal(expected, Pixel(view, 1, 1));
        }

        [Fact]
        public void ObliquePlane_AfterUpdateActor_CutsAcrossTheVolumeCentre()
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            view.SetReslicePlaneX(0, 2, 0);
            view.SetReslicePlaneY(0, 0, 1);
            view.SetReslicePlaneZ(1, 0, 0);

            view.UpdateActor();

            // Output x along Y, y along Z, through the centre x = 3.
            Assert.Equal(new[] { 5, 5, 1 }, view.GetInputData().GetDimensions());
            // The axes put output x along Y and output y along Z, with the normal on X; the first
            // axis (0, 2, 0) still steps one voxel. Pixel (4, 1) is y = 4, z = 1 at x = 3, so 3 +
            // 40 + 100 = 143.
            Assert.Equal(143, Pixel(view, 4, 1));
        }

        [Theory]
        [InlineData(5, true)]
        [InlineData(6, false)]
        public void RightClick_ShowsTheContextMenuOnlyWhenMovedAtMost5Pixels(int moved, bool shown)
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            RenderWindowControl target = new RenderWindowControl();
            using (ContextMenuStrip menu = new ContextMenuStrip())
            {
                menu.Items.Add("Reset");
                view.SetRightButtonContextMenu(menu, target);

                vtkRenderWindowInteractor iren = view.GetInteractor();
                iren.SetEventPosition(50, 60);
                iren.RightButtonPressEvent();
                iren.SetEventPosition(50 + moved, 60);
                iren.RightButtonReleaseEvent();

                // Press at (50, 60) and release 5 or 6 pixels to the right: a move of 5 still
                // opens the menu, a move of 6 does not.
                Assert.Equal(shown, menu.Visible);
                if (shown)
                    Assert.Equal(target.PointToScreen(new System.Drawing.Point(50 + moved, 140)), menu.Bounds.Location);
                menu.Close();
            }
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(200, false)]
        public void SecondPress_Within180Ms_IsADoubleClick(int pause, bool isDouble)
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            int focused = 0;
            vtkRenderWindow doubleClicked = null;
            view.GetFocusRenderWindowAction = w => focused++;
            view.DoubleClickAction = w => doubleClicked = w;
            int[] p = { 100, 100 };

            ViewHost.Press(view.GetInteractor(), p);
            ViewHost.Release(view.GetInteractor(), p);
            Thread.Sleep(pause);
            ViewHost.Press(view.GetInteractor(), p);
            ViewHost.Release(view.GetInteractor(), p);

            // The focus callback runs on each press. The double-click callback runs only when the
            // second press comes within 180 ms, and it receives the view's render window.
            Assert.Equal(2, focused);
            Assert.Equal(isDouble ? view.GetRenderWindow() : null, doubleClicked);
        }

        [Fact]
        public void ScoutStepping_StopsAtTheFirstAndLastImage()
        {
            DisplayView2D view = new DisplayView2D();
            ImageData scout = new ImageData();
            for (int i = 0; i < 3; i++)
                scout.AddImageData(Volume());

            // Three scout images: slice 3 is out of range and gives 0, slice 1 gives 1, and
            // stepping forward stops at the last image, 2.
            Assert.Equal(0, view.SetScoutImageSlice(3, scout));
            Assert.Equal(1, view.SetScoutImageSlice(1, scout));
            Assert.Equal(2, view.GetNextScoutImage(scout));
            Assert.Equal(2, view.GetNextScoutImage(scout));
            // The previous-image call takes no scout, so it works from the position kept by the
            // calls above: 2 to 1, to 0, then it stays at 0.
            view.GetPreScoutImage();
            view.GetPreScoutImage();
            Assert.Equal(0, view.GetPreScoutImage());
        }
    }
}
