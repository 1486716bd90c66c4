/*
 * Checks DataHelper's conversions between flat arrays and vtkImageData in both directions, its
 * blank images of a given scalar type, the surface it reconstructs from a binary mask, and two
 * point helpers: projection onto a plane and reading points from a flat float array. Expected
 * values are worked out by hand from tiny inputs.
 */
using System.Collections.Generic;
using System.Linq;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class DataHelperTests
    {
        [Fact]
        public void ArraysBecomeImagesAndReadBack()
        {
            // 3 x 2 x 2 = 12 voxels, one per short; with 3 components the colour image needs the
            // 36 bytes below.
            int[] dims = { 3, 2, 2 };
            double[] spacing = { 0.5, 0.7, 2 };
            short[] shorts = { -1000, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 32000 };
            // The byte cast wraps out-of-range values; they only need to come back unchanged.
            byte[] bytes = shorts.Select(s => (byte)(s + 100)).ToArray();
            byte[] rgb = Enumerable.Range(0, 36).Select(i => (byte)i).ToArray();

            vtkImageData fromShorts = DataHelper.ShortToImage(shorts, dims, spacing);
            // Two halves of six give the same image as the whole array, so the parts are joined in
            // list order.
            vtkImageData fromParts = DataHelper.ShortToImage(new List<short[]> { shorts.Take(6).ToArray(), shorts.Skip(6).ToArray() }, dims, spacing);
            vtkImageData fromBytes = DataHelper.ByteToImage(ref bytes, dims, spacing);
            vtkImageData fromRgb = DataHelper.ByteToImageColor(ref rgb, dims, spacing);

            Assert.Equal(dims, fromShorts.GetDimensions());
            Assert.Equal(spacing, fromShorts.GetSpacing());
            // VTK scalar type 4 is short and 3 is unsigned char.
            Assert.Equal(4, fromShorts.GetScalarType());
            Assert.Equal(shorts, DataHelper.GetShortArray(fromShorts));
            Assert.Equal(shorts, DataHelper.GetShortArray(fromParts));
            Assert.Equal(bytes, DataHelper.GetByteArray(fromBytes));
            Assert.Equal(3, fromBytes.GetScalarType());
            // Voxel (1, 1, 1) is voxel 10: its colour is bytes 30..32.
            Assert.Equal(new[] { 30.0, 31, 32 }, Enumerable.Range(0, 3).Select(c => fromRgb.GetScalarComponentAsDouble(1, 1, 1, c)));
        }

        [Fact]
        public void CreatedImagesHaveTheirTypeAndTheByteImageIsZeroFilled()
        {
            int[] dims = { 4, 3, 2 };
            double[] spacing = { 1, 1, 3 };

            vtkImageData shorts = DataHelper.CreateImageData(dims, spacing, 4);
            vtkImageData colour = DataHelper.CreateColorData(dims, spacing);
            vtkImageData mask = DataHelper.CreateByteData(dims, spacing, true);

            Assert.Equal(dims, shorts.GetDimensions());
            Assert.Equal(spacing, shorts.GetSpacing());
            Assert.Equal((4, 1), (shorts.GetScalarType(), shorts.GetNumberOfScalarComponents()));
            Assert.Equal((3, 3), (colour.GetScalarType(), colour.GetNumberOfScalarComponents()));
            // 4 x 3 x 2 = 24 voxels, all zero.
            Assert.Equal(new byte[24], DataHelper.GetByteArray(mask));
        }

        [Fact]
        public void SurfaceReconstruction_OfABlockOfOnesGivesItsOuterFaces()
        {
            // A 5 x 5 x 5 mask with ones at indices 1..3 on each axis.
            bool inBlock(int k) => k >= 1 && k <= 3;
            // i % 5 is x, i / 5 % 5 is y and i / 25 is z, so the ones form a 3 x 3 x 3 block.
            byte[] mask = Enumerable.Range(0, 125).Select(i => (byte)(inBlock(i % 5) && inBlock(i / 5 % 5) && inBlock(i / 25) ? 1 : 0)).ToArray();

            vtkPolyData surface = DataHelper.SurfaceReconstruction(DataHelper.ByteToImage(ref mask, new[] { 5, 5, 5 }, new double[] { 1, 1, 1 }));

            // The surface runs halfway between the last voxel of ones and the first zero, hence
            // 0.5 and 3.5; 54 is 6 faces of 3 x 3 unit squares.
            Assert.Equal(new[] { 0.5, 3.5, 0.5, 3.5, 0.5, 3.5 }, surface.GetBounds());
            Assert.Equal(54, surface.GetNumberOfPolys());
        }

        private static double[][] Points(vtkPoints points) =>
            Enumerable.Range(0, (int)points.GetNumberOfPoints()).Select(i => points.GetPoint(i)).ToArray();

        [Fact]
        public void ProjectPoints_RoundsOntoThePlaneAndDropsRepeats()
        {
            vtkPoints line = vtkPoints.New();
            line.InsertNextPoint(2, 0, 1);
            line.InsertNextPoint(2.2, 0, 1);
            line.InsertNextPoint(0, 4, 3);

            // Plane x + y = 0 with a normal that is not of unit length.
            vtkPoints projected = DataHelper.ProjectPoints(line, new double[] { 1, 1, 0 }, new double[] { 0, 0, 0 });

            // The normal is made unit length first. (2, 0, 1) loses (1, 1, 0) to give (1, -1, 1);
            // (2.2, 0, 1) gives (1.1, -1.1, 1), which rounds to the same point and is dropped; and
            // (0, 4, 3) loses (2, 2, 0).
            Assert.Equal(new[] { new double[] { 1, -1, 1 }, new double[] { -2, 2, 3 } }, Points(projected));
        }

        [Fact]
        public void GetPointsByArray_ReadsXYZBlocksTimesSpacing()
        {
            // The six floats are all x, then all y, then all z of two points (x 1 and 2, y 10 and
            // 20, z 100 and 200), each times spacing (0.5, 2, 1).
            vtkPoints points = DataHelper.GetPointsByArray(new float[] { 1, 2, 10, 20, 100, 200 }, new[] { 0.5, 2, 1 });

            Assert.Equal(new[] { new double[] { 0.5, 20, 100 }, new double[] { 1, 40, 200 } }, Points(points));
        }
    }
}
