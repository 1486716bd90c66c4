/*
 * Checks DisplayView3D volume rendering on an 8 x 8 x 8 volume whose value is 100 x, coloured by a
 * linear ramp table. The tests cover how window and level rescale the table in the volume
 * property, switching between composite and maximum-intensity modes, and double clicks after a
 * repeated Init. They also cover a preset chosen on the transfer function and dragging through
 * VolumeViewControl with and without colour mode.
 */
using Kitware.VTK;
using Melvevan.WS.Service;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class DisplayView3DTests
    {
        /// <summary>Black and clear at 0 up to white and opaque at 1000.</summary>
        private static VrtLutVtk Ramp()
        {
            // Each colour point is (scalar, r, g, b) and each opacity point is (scalar, opacity),
            // so both run linearly from 0 to 1000.
            return new VrtLutVtk
            {
                ColorList = new[] { new double[] { 0, 0, 0, 0 }, new double[] { 1000, 1, 1, 1 } },
                OpacityList = new[] { new double[] { 0, 0 }, new double[] { 1000, 1 } },
                Ambient = 0.2,
                Diffuse = 0.6,
                Specular = 0.3,
                SpecularPower = 20,
                Shade = true,
            };
        }

        private static DisplayView3D Show()
        {
            return ViewHost.Show3D(ViewHost.Volume(8, 8, 8, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => (short)(x * 100)), Ramp());
        }

        [Fact]
        public void ShowVolume_WithTableThenWindowLevel_PropertyGetsTheScaledPoints()
        {
            DisplayView3D view = Show();

            // Window 1000 + 1000, level 0 + 100: the ramp now runs from 100 to 2100.
            view.GetVolumeTransferFunction().UpdateWindowLevel(1000, 100);

            vtkVolumeProperty property = view.GetVolumeProperty();
            // On the ramp from 100 to 2100, 1100 is halfway (opacity 0.5) and 600 is a quarter of
            // the way (grey 0.25).
            Assert.Equal(0.5, property.GetScalarOpacity().GetValue(1100), 9);
            Assert.Equal(new[] { 0.25, 0.25, 0.25 }, property.GetRGBTransferFunction().GetColor(600));
            // The lighting values of the table reach the property too.
            Assert.Equal(0.2, property.GetAmbient());
        }

        [Fact]
        public void ModeSwitch_MipAndMipPtThenComposite_GoesBackToTheChosenTable()
        {
            DisplayView3D view = Show();
            vtkGPUVolumeRayCastMapper mapper = (vtkGPUVolumeRayCastMapper)view.GetVolume(0).GetMapper();

            view.SetModeToMIP();
            // VTK blend mode 1 is maximum intensity and 0 is composite. MIP and MIPPT each put
            // their own opacity curve in place of the ramp, and going back to composite restores
            // the ramp, read here as 0.5 at 500.
            Assert.Equal(1, mapper.GetBlendMode());
            Assert.Equal(0.1, view.GetVolumeProperty().GetScalarOpacity().GetValue(-50));
            view.SetModeToMIPPT();
            Assert.Equal(1.0, view.GetVolumeProperty().GetScalarOpacity().GetValue(0));
            view.SetModeToComposite();

            Assert.Equal(0, mapper.GetBlendMode());
            Assert.Equal(0.5, view.GetVolumeProperty().GetScalarOpacity().GetValue(500));
        }

        [Fact]
        public void InitTwice_SingleClickIsNoDoubleClickButTwoClicksAre()
        {
            DisplayView3D view = Show();
            // With Init called twice, the first click still gives no double click and the second
            // gives exactly one.
            view.Init();
            int doubleClicks = 0;
            view.DoubleClickAction = w => doubleClicks++;
            int[] p = { 100, 100 };

            ViewHost.Press(view.GetInteractor(), p);
            ViewHost.Release(view.GetInteractor(), p);
            Assert.Equal(0, doubleClicks);
            ViewHost.Press(view.GetInteractor(), p);
            ViewHost.Release(view.GetInteractor(), p);
            Assert.Equal(1, doubleClicks);
        }

        [Fact]
        public void Preset_OnTheViewsTransferFunction_ReachesTheProperty()
        {
            DisplayView3D view = Show();

            view.GetVolumeTransferFunction().SetTransferMode(0);

            // The preset's points replace the ramp in the property: the colour at 0 is no longer
            // black.
            Assert.Equal(0.10, view.GetVolumeProperty().GetRGBTransferFunction().GetColor(0)[1], 9);
            Assert.Equal(1.0, view.GetVolumeProperty().GetScalarOpacity().GetValue(300.8));
        }

        private static VolumeViewControl Control(DisplayView3D view)
        {
            // The control is wired to the view's render window, transfer function and volume
            // property, then enabled; colour mode stays off until ColorOn.
            VolumeViewControl control = new VolumeViewControl();
            control.SetInteractor(view.GetRenderWindow());
            control.SetVolumeTransfer(view.GetVolumeTransferFunction());
            control.SetVolumeProperty(view.GetVolumeProperty());
            control.EnableOn();
            return control;
        }

        [Fact]
        public void VolumeViewControl_ColourDrag_ChangesWindowByXAndLevelByY()
        {
            DisplayView3D view = Show();
            Control(view).ColorOn();

            ViewHost.Drag(view.GetInteractor(), new[] { 100, 100 }, new[] { 150, 80 });

            // Window 1000 + 50, level 0 - 20: the ramp runs from -20 to 1030.
            Assert.Equal(0.5, view.GetVolumeProperty().GetScalarOpacity().GetValue(505), 9);
            // -20 is the new lower end of the ramp, where opacity is 0.
            Assert.Equal(0.0, view.GetVolumeProperty().GetScalarOpacity().GetValue(-20), 9);
        }

        [Fact]
        public void VolumeViewControl_ColourOff_DragRotatesAndLeavesWindowLevel()
        {
            DisplayView3D view = Show();
            Control(view);
            double[] direction = view.GetRenderer().GetActiveCamera().GetDirectionOfProjection();

            ViewHost.Drag(view.GetInteractor(), new[] { 100, 100 }, new[] { 150, 80 });

            // Without ColorOn the drag turns the camera, and the ramp still gives 0.5 at 500, as
            // before the drag.
            Assert.Equal(0.5, view.GetVolumeProperty().GetScalarOpacity().GetValue(500), 9);
            Assert.NotEqual(direction, view.GetRenderer().GetActiveCamera().GetDirectionOfProjection());
        }
    }
}
