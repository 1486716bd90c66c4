/*
 * Tests the 2D and 3D display views on small volumes where every voxel holds the same value. They
 * cover the overlay texts and pixel readout, how these are laid out again when the hosting control
 * is resized, corner-text justification after a mode switch, the camera presets, and window
 * captures. Each test builds its own view, so tests share no state. The first test shows the setup
 * order: attach a render window, initialise the widget, show an image, then switch overlays on and
 * fill them. Camera directions are compared with the Close comparer because they come back as
 * doubles with rounding noise.
 */
using System.Drawing;
using System.Linq;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class DisplayViewBaseTests
    {
        /// <summary>A host's view that reads back its pixel readout.</summary>
        private class PixelReadoutView : DisplayView2D
        {
            /// <summary>
            /// Exposes the view's own pixelActor so the test can read the readout's text and
            /// position.
            /// </summary>
            public vtkActor2D Readout
            {
                get { return pixelActor; }
            }
        }

        /// <summary>
        /// A 6 x 5 x 5 volume whose voxels all hold 100. xSpacing stretches only x, so a spacing of
        /// 50 makes the slice 250 wide.
        /// </summary>
        private static vtkImageData Volume(double xSpacing = 1)
        {
            return ViewHost.Volume(6, 5, 5, new[] { xSpacing, 1.0, 1.0 }, (x, y, z) => 100);
        }

        [Fact]
        public void Overlays_ShowWhatWasSetAndAreLaidOutAgainOnResize()
        {
            // The control's size is the window size the overlay layout works from, and resizing it
            // later drives the re-layout.
            RenderWindowControl control = new RenderWindowControl { Size = new Size(200, 200) };
            PixelReadoutView view = new PixelReadoutView();
            view.SetRenderWindow(control.RenderWindow);
            // InitWidget and ShowImage come before the overlay calls, because the overlays are
            // placed relative to a shown image.
            view.InitWidget();
            view.ShowImage(Volume());
            view.InforTextOn();
            view.OrientationTextOn();
            view.PixelPointOn();

            view.SetInforText(2, "CT 120 kV");
            view.SetOriText(3, "A");
            // The readout gets the pixel's x, y and value. It shows them under an "X/Y" header
            // line joined by CRLF.
            view.SetPixelText(3, 4, 100);
            Assert.Equal("CT 120 kV", view.GetCornerInforActor().GetUpRightText());
            Assert.Equal("F", view.GetOriText(0));
            Assert.Equal("A", view.GetOriText(3));
            Assert.Equal("X/Y\r\n3/4: 100", ((vtkTextMapper)view.Readout.GetMapper()).GetInput());
            // The readout sits 10 in from the left and, in the two sizes checked here, at half the
            // window height less 2: 200 gives 98.
            Assert.Equal(new double[] { 10, 98 }, view.Readout.GetPosition());
            Assert.Equal(9, view.GetCornerInforActor().lowRightProperty.GetFontSize()); // floor(200 * 0.0474)

            // Only the control size changes here. The font size and readout position below must
            // follow without any further call on the view.
            control.Size = new Size(400, 300);

            Assert.Equal(14, view.GetCornerInforActor().lowRightProperty.GetFontSize()); // floor(300 * 0.0474)
            // 300 high gives 300 / 2 - 2 = 148, so the readout keeps its place relative to the
            // window's middle.
            Assert.Equal(new double[] { 10, 148 }, view.Readout.GetPosition());
        }

        [Fact]
        public void CornerText_AfterMidModeAndBackToCorner_UpperLeftHangsFromTheTop()
        {
            DisplayView2D view = ViewHost.Show2D(Volume());
            view.InforTextOn();
            ViewTextActor text = view.GetCornerInforActor();
            text.SetUpLeftText("P123");

            // Switching to mid position and back must restore the corner layout, including the
            // upper-left text's vertical justification.
            text.SetPosToMid();
            text.SetPosToCorner();

            vtkPropCollection props = view.GetRenderer().GetViewProps();
            // The upper-left mapper is found by its text among the renderer's 2D actors. Single
            // also checks that the text appears exactly once.
            vtkTextMapper upLeft = Enumerable.Range(0, props.GetNumberOfItems()).Select(i => props.GetItemAsObject(i)).OfType<vtkActor2D>()
                .Select(a => a.GetMapper()).OfType<vtkTextMapper>().Single(m => m.GetInput() == "P123");
            Assert.Equal(2, upLeft.GetTextProperty().GetVerticalJustification()); // top
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, -1)]
        public void CameraPreset_FrontLooksAlongPlusYAndBackAlongMinusY(int preset, double y)
        {
            // The slice is 250 wide in x and flat in z: x and z bounds do not tell front from back.
            DisplayView2D view = ViewHost.Show2D(Volume(50));

            // Preset 0 is front and 1 is back. The expected direction is +y for front and -y for
            // back.
            view.SetCameraPos(preset);

            double[] direction = view.GetRenderer().GetActiveCamera().GetDirectionOfProjection();
            // Only the sign of y may differ. x and z must stay 0 within the Close tolerance.
            Assert.Equal(new[] { 0, y, 0 }, direction, new Close());
        }

        [Fact]
        public void CameraPreset_FrontOfDataAwayFromTheOrigin_LooksAlongPlusY()
        {
            // The x centre -997.5 lies below the z minimum minus 100; only the y bounds place the camera.
            vtkImageData volume = Volume();
            // Moving the origin to x = -1000 puts the data far from the world origin, so the
            // preset must place the camera from the data's own y bounds.
            volume.SetOrigin(-1000, 0, 0);
            // A 3D view shown with the Mip lookup must follow the same front preset as the 2D
            // view.
            DisplayView3D view = ViewHost.Show3D(volume, Melvevan.WS.Service.VrtLutVtk.Mip);

            view.SetCameraPos(0);

            Assert.Equal(new[] { 0, 1.0, 0 }, view.GetRenderer().GetActiveCamera().GetDirectionOfProjection(), new Close());
        }

        [Fact]
        public void Capture_GivesAnRgbImageOfTheWindowAndTurnsTheCameraByTheAngle()
        {
            DisplayView2D view = ViewHost.Show2D(Volume(), width: 120, height: 80);
            vtkCamera camera = view.GetRenderer().GetActiveCamera();

            // RotateCamera(90) alone turns the default view direction to -x.
            view.RotateCamera(90);
            Assert.Equal(new[] { -1.0, 0, 0 }, camera.GetDirectionOfProjection(), new Close());
            // Each capture call also turns the camera by its angle and leaves it turned: the
            // horizon capture moves it to +z, then the vertical capture to -y.
            vtkImageData horizon = view.GetHorizonImage(90);
            Assert.Equal(new[] { 0, 0, 1.0 }, camera.GetDirectionOfProjection(), new Close());
            vtkImageData vertical = view.GetVerticalImage(90);
            Assert.Equal(new[] { 0, -1.0, 0 }, camera.GetDirectionOfProjection(), new Close());

            foreach (vtkImageData image in new[] { view.GetWindowImage(), horizon, vertical })
            {
                // Each capture matches the 120 x 80 window as one slice with three colour
                // components, whichever call made it.
                Assert.Equal(new[] { 120, 80, 1 }, image.GetDimensions());
                Assert.Equal(3, image.GetNumberOfScalarComponents());
            }
        }

        /// <summary>
        /// Treats doubles within 1e-6 as equal for the collection asserts. GetHashCode returns 0
        /// for every value, so values that count as equal never end up with different hashes.
        /// </summary>
        private class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b)
            {
                return System.Math.Abs(a - b) < 1e-6;
            }

            public int GetHashCode(double d)
            {
                return 0;
            }
        }
    }
}
