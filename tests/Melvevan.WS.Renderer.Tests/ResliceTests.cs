using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class ResliceTests
    {
        // 8 x 4 x 3 voxels, value x + 10 y + 100 z: X and Y sizes differ.
        private static readonly vtkImageData Volume = ViewHost.Volume(8, 4, 3, new[] { 0.5, 1.0, 2.0 }, (x, y, z) => (short)(x + 10 * y + 100 * z));

        private static ImageDataReslice Reslice(int axis)
        {
            ImageDataReslice reslice = new ImageDataReslice();
            reslice.SetImageData(Volume);
            reslice.SetResliceAxes(axis);
            reslice.Initialize();
            return reslice;
        }

        [Fact]
        public void PlanesAcrossX_StartInTheMiddleAndStepOneXPlane()
        {
            ImageDataReslice reslice = Reslice(0);
            Assert.Equal(7, reslice.GetSliceMax());
            Assert.Equal(4, reslice.GetSliceNumber());

            reslice.NextSlice();
            reslice.Update();

            // Output x runs along -Y and output y along -Z: (0, 0) is voxel (5, 3, 2).
            vtkImageData slice = reslice.GetOutput();
            Assert.Equal(new[] { 4, 3, 1 }, slice.GetDimensions());
            Assert.Equal(235, slice.GetScalarComponentAsDouble(0, 0, 0, 0));
            Assert.Equal(5, slice.GetScalarComponentAsDouble(3, 2, 0, 0));
        }

        [Theory]
        [InlineData(0, 7, 207)] // the last X plane: voxel (7, 0, 2) at output (3, 0)
        [InlineData(1, 3, 237)] // the last Y plane: voxel (7, 3, 2) at output (7, 0)
        [InlineData(2, 2, 237)] // the last Z plane: voxel (7, 3, 2) at output (7, 3)
        public void SliceNumber_IsClampedToTheVolumeAtBothEnds(int axis, int max, double lastCorner)
        {
            ImageDataReslice reslice = Reslice(axis);
            reslice.SetSliceNumber(99);
            reslice.NextSlice();
            reslice.Update();
            Assert.Equal(max, reslice.GetSliceNumber());
            Assert.Equal(lastCorner, reslice.GetOutput().GetScalarComponentAsDouble(axis == 0 ? 3 : 7, axis == 2 ? 3 : 0, 0, 0));

            reslice.SetSliceNumber(-5);
            reslice.PreSlice();
            Assert.Equal(0, reslice.GetSliceNumber());
        }
    }
}
