/*
 * Tests FourViewControlTool, which links three 2D slice views and a 3D view of one volume through
 * crosshairs. Setup wires them in a fixed order: Init, the image data, the views, one
 * InitCrossLine call per 2D view, then EnableOn. Dragging a crosshair centre in one view sets the
 * slice numbers of the others. Wheeling a view steps its slice, clamped to the volume, and moves
 * the matching crosshair in the other views. Turning a crosshair arm changes the orientation
 * letters shown in the other views.
 */
using System;
using System.Drawing;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class FourViewTests
    {
        /// <summary>
        /// Filled by Setup at the start of each test.
        /// </summary>
        private DisplayView2D xy, xz, yz;
        private Probe tool;

        /// <summary>Reads the crosshair centres the tool keeps for its subclasses.</summary>
        private class Probe : FourViewControlTool
        {
            /// <summary>
            /// Position of each crosshair's centre actor, read from the tool's own fields.
            /// </summary>
            public double[] XYCentre => crossLineXY.GetCenterActor().GetPosition();
            public double[] XZCentre => crossLineXZ.GetCenterActor().GetPosition();
            public double[] YZCentre => crossLineYZ.GetCenterActor().GetPosition();
        }

        /// <summary>A host's setup: the volume in three 2D views and a 3D view, linked by the tool.</summary>
        private void Setup(int nx, int ny, int nz)
        {
            // A 1 mm grid with every voxel 0, so a world coordinate maps straight to a voxel
            // index.
            vtkImageData volume = ViewHost.Volume(nx, ny, nz, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => 0);
            // Orientation 2 is the axial XY view and 1 the YZ view. All three 2D views are 400 x
            // 400.
            xy = ViewHost.Show2D(volume, 2, 400, 400);
            // The tool's XZ view has Y across (its letters are A and P) and steps along X: orientation 0.
            xz = ViewHost.Show2D(volume, 0, 400, 400);
            yz = ViewHost.Show2D(volume, 1, 400, 400);
            RenderWindowControl control = new RenderWindowControl { Size = new Size(200, 200) };
            DisplayView3D view3D = new DisplayView3D();
            view3D.SetRenderWindow(control.RenderWindow);
            view3D.Init();
            view3D.ShowVolume(volume);
            tool = new Probe();
            tool.Init();
            tool.SetImageData(volume);
            tool.SetXYView(xy);
            tool.SetXZView(xz);
            tool.SetYZView(yz);
            tool.SetVolumeView(view3D);
            tool.InitCrossLineXY();
            tool.InitCrossLineXZ();
            tool.InitCrossLineYZ();
            tool.EnableOn();
        }

        /// <summary>
        /// Each call sends one wheel event straight to the view's interactor, so each step moves
        /// the slice by one.
        /// </summary>
        private static void Wheel(DisplayView2D view, bool forward, int times)
        {
            for (int i = 0; i < times; i++)
            {
                if (forward)
                    view.GetInteractor().MouseWheelForwardEvent();
                else
                    view.GetInteractor().MouseWheelBackwardEvent();
            }
        }

        [Fact]
        public void CentreDragInXY_MovesTheOtherViewsToTheSlicesUnderIt()
        {
            Setup(100, 100, 50);

            // The centre moves from (50, 50) to (30.3, 70.3). The XZ view steps along x and takes
            // slice 30, and YZ takes 70. XY keeps its middle slice 25, because the drag stays
            // within its plane.
            ViewHost.Drag(xy.GetInteractor(), ViewHost.ToDisplay(xy, 50, 50), ViewHost.ToDisplay(xy, 30.3, 70.3));

            Assert.Equal(30, xz.GetSliceNumber());
            Assert.Equal(70, yz.GetSliceNumber());
            Assert.Equal(25, xy.GetSliceNumber());
        }

        [Fact]
        public void CentreDragInXZ_TakesTheYZSliceFromTheMirroredYAxis()
        {
            // X and Y differ: the XZ view's horizontal axis is Y mirrored, 120 - 20.3 = 99.7 → slice 99.
            Setup(80, 120, 50);

            ViewHost.Drag(xz.GetInteractor(), ViewHost.ToDisplay(xz, 40, 25), ViewHost.ToDisplay(xz, 20.3, 30.3));

            Assert.Equal(99, yz.GetSliceNumber());
            // The vertical drag in the XZ view is what moves the XY slice.
            Assert.Equal(19, xy.GetSliceNumber());
        }

        [Fact]
        public void WheelForwardInXZ_WithXYOnItsFirstSlice_MovesTheXYCrosshairOntoSliceZero()
        {
            Setup(100, 100, 50);
            // 25 steps forward take XY from its middle slice 25 to slice 0.
            Wheel(xy, true, 25);

            Wheel(xz, true, 50);

            // 50 steps forward in XZ take it to slice 0, and the XY crosshair centre must follow
            // to x = 0.
            Assert.Equal(0, xz.GetSliceNumber());
            Assert.Equal(0.0, tool.XYCentre[0], 6);
        }

        [Fact]
        public void WheelInXY_StopsAtBothEnds()
        {
            Setup(100, 100, 50);
            // The XZ crosshair's vertical position marks the XY slice.
            double start = tool.XZCentre[1];

            Wheel(xy, false, 30);
            // Backward goes up from 25. It is clamped at 49 after 24 of the 30 steps, so the
            // centre drops by only 24.
            Assert.Equal(49, xy.GetSliceNumber());
            Assert.Equal(start - 24, tool.XZCentre[1], 6);

            Wheel(xy, true, 60);
            // 60 steps forward stop at slice 0, which is 25 steps from the start, so the centre
            // rises by 25 from where it began.
            Assert.Equal(0, xy.GetSliceNumber());
            Assert.Equal(start + 25, tool.XZCentre[1], 6);
        }

        [Fact]
        public void TurningTheXYArmTo140Degrees_UpdatesTheOrientationLetters()
        {
            Setup(100, 100, 50);
            xz.OrientationTextOn();
            yz.OrientationTextOn();
            double a = 140 * Math.PI / 180;
            // The arm end is put 20 units from the centre (50, 50) at 140 degrees.
            int[] to = ViewHost.ToDisplay(xy, 50 + 20 * Math.Cos(a), 50 + 20 * Math.Sin(a));

            // The drag starts on the arm's end at 20 units along +x and swings it to 140 degrees.
            ViewHost.Drag(xy.GetInteractor(), ViewHost.ToDisplay(xy, 70, 50), to);

            Assert.Equal(new[] { "P", "A", "L", "R" },
                new[] { xz.GetOriText(3), xz.GetOriText(1), yz.GetOriText(3), yz.GetOriText(1) });
        }

        [Fact]
        public void TurningTheXZArmTo140Degrees_UpdatesTheOrientationLetters()
        {
            Setup(100, 100, 50);
            xy.OrientationTextOn();
            yz.OrientationTextOn();
            double a = 140 * Math.PI / 180;
            int[] to = ViewHost.ToDisplay(xz, 50 + 20 * Math.Cos(a), 25 + 20 * Math.Sin(a));

            ViewHost.Drag(xz.GetInteractor(), ViewHost.ToDisplay(xz, 70, 25), to);

            // Swinging the XZ arm changes the letters at two positions of both XY and YZ.
            Assert.Equal(new[] { "P", "A", "F", "H" },
                new[] { xy.GetOriText(2), xy.GetOriText(0), yz.GetOriText(2), yz.GetOriText(0) });
        }
    }
}
