/*
 * Checks BorderActor, a rectangle of four corner actors and four side lines placed on a renderer.
 * The rectangle is built from two opposite corners in the z = 0 plane, then moved whole, dragged
 * by its left side, turned about its centre by a dragged corner, and hit-tested once turned.
 * Corners are read back as actor positions and sides as bounds.
 */
using System;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class BorderActorTests
    {
        /// <summary>
        /// Gives a width x height rectangle whose low-left corner is at the origin; the renderer
        /// and both corners are given before BuildRectangle.
        /// </summary>
        private static BorderActor Build(vtkRenderer renderer, double width, double height)
        {
            BorderActor border = new BorderActor();
            border.SetRenderer(renderer);
            border.SetLowLeft(0, 0, 0);
            border.SetUpRight(width, height, 0);
            border.BuildRectangle();
            return border;
        }

        private static void AssertAt(vtkActor actor, double x, double y)
        {
            // Compares to three decimal places, so positions that come from the sine and cosine of
            // a turn still match.
            Assert.Equal(x, actor.GetPosition()[0], 3);
            Assert.Equal(y, actor.GetPosition()[1], 3);
        }

        [Fact]
        public void BuildThenMove_PutsCornersAndSidesOnTheRenderer()
        {
            vtkRenderer renderer = vtkRenderer.New();
            BorderActor border = Build(renderer, 10, 4);

            border.MoveRectangle(5, 5, 0);

            Assert.Equal(1, renderer.HasViewProp(border.GetLeftLine()));
            Assert.Equal(1, renderer.HasViewProp(border.GetUpLeftPoint()));
            AssertAt(border.GetLowLeftPoint(), 5, 5);
            AssertAt(border.GetLowRightPoint(), 15, 5);
            AssertAt(border.GetUpRightPoint(), 15, 9);
            AssertAt(border.GetUpLeftPoint(), 5, 9);
            // Bounds come as xmin, xmax, ymin, ymax: the left side is the vertical segment x = 5
            // from y = 5 to y = 9.
            double[] left = border.GetLeftLine().GetBounds();
            Assert.Equal(new[] { 5.0, 5.0, 5.0, 9.0 }, new[] { left[0], left[1], left[2], left[3] });
        }

        [Fact]
        public void MoveLeftLine_TakesTheLeftSideToThePointer()
        {
            BorderActor border = Build(vtkRenderer.New(), 10, 4);

            // Only the pointer's x counts: the left corners go to x = -2 while their y stay 0 and
            // 4, and the right side stays at x = 10, so the bottom line now spans 12.
            border.MoveLeftLine(-2, 3, 0);

            AssertAt(border.GetLowLeftPoint(), -2, 0);
            AssertAt(border.GetUpLeftPoint(), -2, 4);
            AssertAt(border.GetLowRightPoint(), 10, 0);
            double[] bottom = border.GetBottomLine().GetBounds();
            Assert.Equal(new[] { -2.0, 10.0 }, new[] { bottom[0], bottom[1] });
        }

        [Fact]
        public void RotateByPoint_TurnsTheDraggedCornerTowardThePointer()
        {
            BorderActor border = Build(vtkRenderer.New(), 10, 10);
            // State 3 is the up-right corner being dragged; the assertions below follow that
            // corner.
            border.pointState = 3;

            // From the centre (5, 5) the up-right corner lies at 45° and the pointer at 90°: a 45° turn anticlockwise.
            border.RotateByPoint(5, 15, 0);

            // Half the diagonal of the 10 x 10 square, about 7.071: after the 45° turn each corner
            // lies that far from (5, 5) along an axis.
            double r = 5 * Math.Sqrt(2);
            AssertAt(border.GetUpRightPoint(), 5, 5 + r);
            AssertAt(border.GetUpLeftPoint(), 5 - r, 5);
            AssertAt(border.GetLowLeftPoint(), 5, 5 - r);
        }

        [Theory]
        [InlineData(5, 11, true)]   // inside the turned frame, outside the square it was
        [InlineData(1, 1, false)]   // inside the square it was, outside the turned frame
        [InlineData(5, 13, true)]   // just beyond the top corner, within grabbing distance
        public void IsInRectangle_FollowsTheTurnedFrame(double x, double y, bool inside)
        {
            BorderActor border = Build(vtkRenderer.New(), 10, 10);
            // The square becomes a diamond with corners about 7.071 from (5, 5) on the axes: (5,
            // 11) lies within it, (1, 1) has |dx| + |dy| = 8, more than 7.071, so it falls
            // outside, and (5, 13) is about 0.93 past the top corner.
            border.RotateAntiClockWise(45);

            Assert.Equal(inside, border.IsInRectangle(x, y, 0));
        }
    }
}
