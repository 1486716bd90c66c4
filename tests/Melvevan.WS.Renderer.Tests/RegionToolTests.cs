/*
 * Drives the oval, rectangle, polygon, spline and mirror line tools the way a host does. Each test
 * builds its own axial view of a slice split into 100s and 0s, wires a tool to it, and feeds
 * press, move and release events through ViewHost at world points turned into display pixels. The
 * checks then read back what the tools produced: the text of a region's label (mean, SD, area in
 * cm² and in pixels), the points a mirror line hands to its callback, or how many props the
 * renderer holds. Every view comes from View(), so no tool or drawn item carries over from one
 * test to the next.
 */
using System.Linq;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class RegionToolTests
    {
        /// <summary>
        /// A 40 x 40 slice of 1 mm pixels, 100 left of x = 20 mm and 0 from there on, seen at 5 display
        /// pixels per mm, so the points below (19.5 mm plus whole fifths) fall on display pixels.
        /// </summary>
        private static DisplayView2D View()
        {
            // The volume is three slices deep with 1 mm spacing. Only x decides a voxel's value,
            // so every slice shows the same split between columns 19 and 20.
            vtkImageData volume = ViewHost.Volume(40, 40, 3, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => (short)(x < 20 ? 100 : 0));
            DisplayView2D view = ViewHost.Show2D(volume);
            // Show2D makes a window 200 pixels high, so a parallel scale of 20 gives 200 / 2 / 20
            // = 5 display pixels per mm, the same factor ToDisplay uses.
            view.GetRenderer().GetActiveCamera().SetParallelScale(20);
            return view;
        }

        /// <summary>
        /// The tool listens to the view's interactor and reads the first image actor's mask reslice
        /// and its vtkImageActor. It is enabled only after all three are set. The same tool is
        /// returned, so a test can build and wire it in one line.
        /// </summary>
        private static T Wire<T>(T tool, DisplayView2D view) where T : ImageToolBase2D
        {
            tool.SetInteractor(view.GetInteractor());
            tool.SetImageActor(view.GetImageActor(0).GetMaskReslice());
            tool.SetVTKImageActor(view.GetImageActor(0).GetImageActor());
            tool.EnableOn();
            return tool;
        }

        /// <summary>
        /// The oval's label is the input of the text actor held inside its text actor. Region
        /// labels put mean and SD on the first line and the area after a CRLF.
        /// </summary>
        private static string Label(OvalToolActor oval)
        {
            return oval.GetTextActor().GetTextActor().GetInput();
        }

        /// <summary>The rectangle tool as a host may extend it, to reach the rectangles drawn.</summary>
        private class RectangleTool : ImageRetangleTool
        {
            /// <summary>
            /// Enumerable.Last throws when no rectangle has been drawn, so an empty list fails the
            /// test instead of yielding null.
            /// </summary>
            public RectangleToolActor Last => rectList.Last();
        }

        [Fact]
        public void OvalDrag_AcrossTheEdge_LabelsHalfOfEachValue()
        {
            DisplayView2D view = View();
            ImageOvalTool tool = Wire(new ImageOvalTool(), view);

            // A circle of radius 9.6 mm about (19.5, 19.5): its pixels are as many left of the edge as right.
            ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 9.9, 9.9), ViewHost.ToDisplay(view, 29.1, 29.1));

            // Assert.Single both checks that exactly one oval is on the shown slice and returns
            // it. Equal counts of 100 and 0 give mean 50 and an SD of 50, since every value lies
            // 50 from the mean. 289.5 mm² is written as 2.9 cm².
            OvalToolActor oval = Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber()));
            // pi * 9.6² = 289.5 mm²; 284 pixel centres lie inside the outline.
            Assert.Equal("Mean:50,SD:50.0\r\nArea:2.9cm²(284px)", Label(oval));
        }

        [Fact]
        public void RectangleDrag_AcrossTheEdge_LabelsMeanSdAndArea()
        {
            DisplayView2D view = View();
            RectangleTool tool = Wire(new RectangleTool(), view);

            // Columns and rows 10 to 29: 20 x 20 pixels, half of them 100.
            ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 9.9, 9.9), ViewHost.ToDisplay(view, 29.9, 29.9));

            // 400 pixels of 1 mm² make 400 mm², written as 4.0 cm². The rectangle's label keeps
            // one decimal on SD and area.
            Assert.Equal("Mean:50,SD:50.0\r\nArea:4.0cm²(400px)", tool.Last.GetTextActor().GetTextActor().GetInput());
        }

        [Fact]
        public void PolygonDrawn_AroundASquare_LabelsMeanSdAndArea()
        {
            DisplayView2D view = View();
            ImagePolygonTool tool = Wire(new ImagePolygonTool(), view);
            vtkRenderWindowInteractor iren = view.GetInteractor();

            // The press and the three moves visit the four corners of the square. The release
            // comes at the last corner, so the outline covers the same 20 by 20 pixels as the
            // rectangle test.
            ViewHost.Press(iren, ViewHost.ToDisplay(view, 9.9, 9.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 29.9, 9.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 29.9, 29.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 9.9, 29.9));
            ViewHost.Release(iren, ViewHost.ToDisplay(view, 9.9, 29.9));

            PolygonToolActor polygon = Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber()));
            // These are the same pixels as the rectangle test, but the polygon's label writes SD
            // and area without a decimal: SD:50 and 4cm².
            Assert.Equal("Mean:50,SD:50\r\nArea:4cm²(400px)", polygon.GetTextActor().GetTextActor().GetInput());
        }

        [Fact]
        public void SplineDrawn_LabelsTheCurveLength()
        {
            DisplayView2D view = View();
            Wire(new ImageSplineTool(), view);
            vtkRenderWindowInteractor iren = view.GetInteractor();

            ViewHost.Press(iren, ViewHost.ToDisplay(view, 9.9, 9.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 9.9, 9.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 9.9, 25.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 21.9, 34.9));
            ViewHost.Release(iren, ViewHost.ToDisplay(view, 21.9, 34.9));

            // The label sits where the press was, above the curve: 16 mm up, then 12 across and 9 up.
            vtkPropPicker picker = vtkPropPicker.New();
            int[] at = ViewHost.ToDisplay(view, 9.9, 9.9);
            picker.Pick(at[0], at[1], 0, view.GetRenderer());
            // The second leg runs 12 across and 9 up, so it is 15 mm long (a 3, 4, 5 triangle
            // scaled by 3). With the first leg of 16 mm, the total is 31 mm. Picking at the press
            // point must find the label there as a vtkBillboardTextActor3D.
            Assert.Equal("31.0mm", Assert.IsType<vtkBillboardTextActor3D>(picker.GetProp3D()).GetInput());
        }

        [Fact]
        public void MirrorLineDrawn_HandsItsPointsToTheHost()
        {
            DisplayView2D view = View();
            MirrorLineTool tool = Wire(new MirrorLineTool(), view);
            int[] points = null;
            // The callback's array is copied, so the test keeps the values as they were at the
            // call even if the tool later changes that array.
            tool.UpdateLinePoints = p => points = (int[])p.Clone();

            ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 5.1, 5.1), ViewHost.ToDisplay(view, 30.1, 20.1));

            // The points come back as whole numbers equal to the world points without their
            // tenths: 5.1 and 30.1 give 5 and 30.
            Assert.Equal(new[] { 5, 5, 30, 20 }, points);
        }

        [Fact]
        public void PressOnAnOval_DragsItAndItsLabelFollowsThePixels()
        {
            DisplayView2D view = View();
            ImageOvalTool tool = Wire(new ImageOvalTool(), view);
            vtkRenderWindowInteractor iren = view.GetInteractor();
            // The oval is drawn from (4.9, 4.9) to (14.9, 14.9), giving centre (9.9, 9.9) and
            // radius 5. Every pixel inside lies left of x = 20 and reads 100, with no spread.
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 4.9, 4.9), ViewHost.ToDisplay(view, 14.9, 14.9));
            OvalToolActor oval = Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber()));
            Assert.StartsWith("Mean:100,SD:0.0", Label(oval));

            // Pressed inside, it is picked rather than a new one begun, and follows the pointer 20 mm right.
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 9.9, 9.9), ViewHost.ToDisplay(view, 29.9, 9.9));

            // Moved 20 mm right, the centre is (29.9, 9.9) and the outline spans x 24.9 to 34.9,
            // all 0s. Assert.Same shows that the oval was moved, not replaced by a new one.
            Assert.Same(oval, Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber())));
            Assert.StartsWith("Mean:0,SD:0.0", Label(oval));
        }

        [Fact]
        public void RectangleAndPolygonMovedWhole_AreRelabelledFromThePixelsUnderThem()
        {
            DisplayView2D view = View();
            RectangleTool rectangle = Wire(new RectangleTool(), view);
            vtkRenderWindowInteractor iren = view.GetInteractor();
            // This rectangle runs from (4.9, 4.9) to (14.9, 14.9), wholly on the 100s. After the
            // move it spans x 24.9 to 34.9, wholly on the 0s.
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 4.9, 4.9), ViewHost.ToDisplay(view, 14.9, 14.9));

            // Pressed inside, each follows the pointer 20 mm right, from the 100s onto the 0s.
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 9.9, 9.9), ViewHost.ToDisplay(view, 29.9, 9.9));
            Assert.StartsWith("Mean:0,SD:0", rectangle.Last.GetTextActor().GetTextActor().GetInput());

            // A fresh view and polygon tool are used, so the rectangle tool wired to the first
            // view takes no part in what follows.
            view = View();
            ImagePolygonTool polygon = Wire(new ImagePolygonTool(), view);
            iren = view.GetInteractor();
            // The polygon is a triangle with corners (4.9, 4.9), (14.9, 4.9) and (14.9, 14.9).
            ViewHost.Press(iren, ViewHost.ToDisplay(view, 4.9, 4.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 14.9, 4.9));
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 14.9, 14.9));
            ViewHost.Release(iren, ViewHost.ToDisplay(view, 14.9, 14.9));

            // The press at (12.9, 9.9) lies inside the triangle: below its diagonal y = x, left of
            // x = 14.9 and above y = 4.9. Moved 20 mm right, the triangle spans x 24.9 to 34.9.
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 12.9, 9.9), ViewHost.ToDisplay(view, 32.9, 9.9));
            PolygonToolActor moved = Assert.Single(polygon.GetToolsBySlice(view.GetSliceNumber()));
            Assert.StartsWith("Mean:0,SD:0", moved.GetTextActor().GetTextActor().GetInput());
            // Its public x/y list follows the points too.
            Assert.Equal(moved.GetPoints().GetPoint(0)[0], moved.m_PlygonpointsList[0][0]);
        }

        [Fact]
        public void MirrorLineDraggedTooShort_LeavesTheViewAndANewOneCanBeDrawn()
        {
            DisplayView2D view = View();
            MirrorLineTool tool = Wire(new MirrorLineTool(), view);
            int[] points = null;
            tool.UpdateLinePoints = p => points = (int[])p.Clone();
            vtkRenderWindowInteractor iren = view.GetInteractor();
            // Props are counted before any line exists, so the later check shows that the
            // too-short line left no actors behind.
            int props = view.GetRenderer().GetViewProps().GetNumberOfItems();
            int[] end = ViewHost.ToDisplay(view, 30.1, 20.1);
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 5.1, 5.1), end);

            // Hovered, the line shows its end points; the end dragged next to the start leaves it too short.
            ViewHost.Move(iren, end);
            // The end moves from (30.1, 20.1) to (6.1, 6.1), which is 1 mm each way from the
            // start, or 5 display pixels.
            ViewHost.Drag(iren, end, ViewHost.ToDisplay(view, 6.1, 6.1));
            Assert.Equal(props, view.GetRenderer().GetViewProps().GetNumberOfItems());

            // After the removal the tool still takes a new line and hands its whole-number points
            // to the callback.
            ViewHost.Drag(iren, ViewHost.ToDisplay(view, 10.1, 5.1), ViewHost.ToDisplay(view, 30.1, 30.1));
            Assert.Equal(new[] { 10, 5, 30, 30 }, points);
        }

        [Fact]
        public void MirrorLineSetAgain_ReplacesTheEarlierLineInTheView()
        {
            DisplayView2D view = View();
            MirrorLineTool tool = Wire(new MirrorLineTool(), view);
            // The tool gets the shown slice's image data before either line is set.
            tool.SetImageData(view.GetImageActor(0).GetMaskReslice().GetOutput());
            tool.InitMirrorLine(new double[] { 5, 5, 30, 20 });
            // Props are counted with the first line in place. The same count after the second call
            // means the new line's actors replaced the old ones instead of adding to them.
            int props = view.GetRenderer().GetViewProps().GetNumberOfItems();

            tool.InitMirrorLine(new double[] { 10, 5, 30, 30 });
            Assert.Equal(props, view.GetRenderer().GetViewProps().GetNumberOfItems());
        }

        [Fact]
        public void PressOutsideTheImage_DrawsNothing()
        {
            DisplayView2D view = View();
            ImageOvalTool tool = Wire(new ImageOvalTool(), view);

            // The press lands half a millimetre left of and below the world origin. The drag ends
            // on the image, yet no oval is kept.
            ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, -0.5, -0.5), ViewHost.ToDisplay(view, 9.9, 9.9));

            Assert.Empty(tool.GetToolsBySlice(view.GetSliceNumber()));
        }
    }
}
