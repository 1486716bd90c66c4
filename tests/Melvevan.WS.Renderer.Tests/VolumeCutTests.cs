using Kitware.VTK;
using Melvevan.WS.Service;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class VolumeCutTests
    {
        private readonly vtkImageData shown;
        private readonly vtkImageData original;
        private readonly DisplayView3D view;
        private readonly VolumeCutTool tool;

        /// <summary>
        /// Ten voxels a side, all 100 but the corner voxel, the lowest at -1000; the view (preset 1)
        /// looks along y with x to the right and z down.
        /// </summary>
        public VolumeCutTests()
        {
            shown = ViewHost.Volume(10, 10, 10, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => (short)(x + y + z == 0 ? -1000 : 100));
            original = vtkImageData.New();
            original.DeepCopy(shown);
            view = ViewHost.Show3D(shown, VrtLutVtk.Mip);
            tool = new VolumeCutTool();
            tool.SetVolumeView(view);
            tool.SetImageData(shown);
            tool.SetOriData(original);
            tool.EnableOn();
        }

        /// <summary>A left drag through the corners of x0..x1 by z0..z1 on the focal plane.</summary>
        private void Cut(double x0, double x1, double z0, double z1)
        {
            vtkRenderWindowInteractor iren = view.GetInteractor();
            ViewHost.Press(iren, ViewHost.ToDisplay3D(view, x0, 4.5, z0));
            ViewHost.Move(iren, ViewHost.ToDisplay3D(view, x1, 4.5, z0));
            ViewHost.Move(iren, ViewHost.ToDisplay3D(view, x1, 4.5, z1));
            ViewHost.Move(iren, ViewHost.ToDisplay3D(view, x0, 4.5, z1));
            ViewHost.Move(iren, ViewHost.ToDisplay3D(view, x0, 4.5, z0));
            ViewHost.Release(iren, ViewHost.ToDisplay3D(view, x0, 4.5, z0));
        }

        /// <summary>Voxels of the current data that differ from the original; each must be -1000.</summary>
        private int Changed()
        {
            vtkImageData current = tool.GetCurrentData();
            int count = 0;
            for (int z = 0; z < 10; z++)
                for (int y = 0; y < 10; y++)
                    for (int x = 0; x < 10; x++)
                    {
                        double v = current.GetScalarComponentAsDouble(x, y, z, 0);
                        if (v != original.GetScalarComponentAsDouble(x, y, z, 0))
                        {
                            Assert.Equal(-1000, v);
                            count++;
                        }
                    }
            return count;
        }

        [Fact]
        public void Cut_DragOutline_SetsTheVoxelsInsideToTheLowestThenBackUndoesIt()
        {
            // x 3..6 by z 3..5 through all ten y.
            Cut(2.5, 6.5, 2.5, 5.5);
            Assert.Equal(120, Changed());
            Assert.Same(shown, view.GetVolume(0).GetMapper().GetInput());

            tool.Back();

            Assert.Equal(0, Changed());
        }

        [Fact]
        public void Cut_OnAVolumeAwayFromTheOrigin_CutsTheVoxelsUnderTheOutline()
        {
            shown.SetOrigin(2, 0, 0);
            original.SetOrigin(2, 0, 0);

            // World x 4.5..8.5 is voxel x 3..6 now, also when the recorder replays the cut.
            Cut(4.5, 8.5, 2.5, 5.5);
            tool.Back();
            tool.Redo();

            Assert.Equal(120, Changed());
            Assert.Equal(-1000, tool.GetCurrentData().GetScalarComponentAsDouble(3, 0, 3, 0));
        }

        [Fact]
        public void Cut_KeepInside_SetsTheVoxelsOutsideToTheLowest()
        {
            tool.SetCutMode(1);

            Cut(2.5, 6.5, 2.5, 5.5);

            // All 880 outside but the corner voxel, which holds the lowest value already.
            Assert.Equal(879, Changed());
            Assert.Equal(100, tool.GetCurrentData().GetScalarComponentAsDouble(4, 0, 4, 0));
        }

        [Fact]
        public void TwoCuts_BackRedoReset_StepThroughTheRecordedCuts()
        {
            Cut(2.5, 6.5, 2.5, 5.5);
            Cut(0.5, 1.5, 6.5, 8.5);
            Assert.Equal(140, Changed());

            tool.Back();
            Assert.Equal(120, Changed());
            tool.Redo();
            Assert.Equal(140, Changed());
            tool.Reset();

            Assert.Equal(0, Changed());
        }
    }
}
