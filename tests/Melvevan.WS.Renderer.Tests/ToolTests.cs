/*
 * Drives the angle, Cobb angle, arrow, text note and pixel value tools through the same wiring and
 * mouse input a host gives them. The view is 20 by 20 mm and each voxel's value encodes its own
 * position. Show wires a tool and returns its view, Click and ViewHost.Drag send input at world
 * points, and Answering fills in and closes the text dialog. Results are read back from the
 * renderer: visible label texts, raised marker heights, prop counts, or the bounds of a dotted
 * actor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Kitware.VTK;
using Melvevan.WS.ControlLib;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    /// <summary>The angle, arrow, text note, pixel value and Cobb angle tools as a host wires and drives them.</summary>
    public class ToolTests
    {
        /// <summary>Every voxel tells where it is: x + 100 y + 1000 z.</summary>
        private static short Value(int x, int y, int z) => (short)(x + 100 * y + 1000 * z);

        private static DisplayView2D Show(ImageToolBase2D tool)
        {
            // 40 by 40 pixels at 0.5 mm make a 20 by 20 mm slice, so world (x, y) lies at pixel
            // (2x, 2y). The tool is enabled only after it has the interactor and both actors.
            DisplayView2D view = ViewHost.Show2D(ViewHost.Volume(40, 40, 3, new[] { 0.5, 0.5, 1.0 }, Value));
            tool.SetInteractor(view.GetInteractor());
            tool.SetImageActor(view.GetImageActor(0).GetMaskReslice());
            tool.SetVTKImageActor(view.GetImageActor(0).GetImageActor());
            tool.EnableOn();
            return view;
        }

        /// <summary>The texts of the visible, non-blank labels in the view.</summary>
        internal static List<string> Labels(DisplayViewBase view)
        {
            vtkPropCollection props = view.GetRenderer().GetViewProps();
            List<string> labels = new List<string>();
            // Any prop that is a vtkBillboardTextActor3D is a candidate. Hidden labels, such as
            // those of another slice, and labels holding only blanks are skipped.
            for (int i = 0; i < props.GetNumberOfItems(); i++)
                if (props.GetItemAsObject(i) is vtkBillboardTextActor3D text && text.GetVisibility() != 0 && text.GetInput().Trim() != "")
                    labels.Add(text.GetInput());
            return labels;
        }

        /// <summary>The heights of the plain actors placed off z = 0: the end markers of lines and arrows.</summary>
        internal static IEnumerable<double> RaisedActorHeights(DisplayViewBase view)
        {
            vtkActorCollection actors = view.GetRenderer().GetActors();
            // Every plain actor's z position is read and those at 0 are dropped, leaving the
            // raised heights in renderer order.
            return Enumerable.Range(0, actors.GetNumberOfItems()).Select(i => ((vtkActor)actors.GetItemAsObject(i)).GetPosition()[2]).Where(z => z != 0);
        }

        /// <summary>Presses and releases at each world point in turn, moving there first.</summary>
        private static void Click(DisplayView2D view, params double[][] points)
        {
            foreach (double[] p in points)
            {
                int[] d = ViewHost.ToDisplay(view, p[0], p[1]);
                // Moving first gives the tool a hover at the point, as a real pointer would,
                // before the press and release.
                ViewHost.Move(view.GetInteractor(), d);
                ViewHost.Press(view.GetInteractor(), d);
                ViewHost.Release(view.GetInteractor(), d);
            }
        }

        /// <summary>Runs act; the DrawMarkerEdit it opens gets the text and OK (or Cancel).</summary>
        private static void Answering(string text, bool ok, Action act)
        {
            EventHandler answer = (s, e) =>
            {
                // This handler runs on each Application.Idle while act runs. It does nothing until
                // a visible DrawMarkerEdit is open; then it types the text and clicks the dialog's
                // accept or cancel button.
                DrawMarkerEdit dialog = Application.OpenForms.OfType<DrawMarkerEdit>().FirstOrDefault();
                if (dialog == null || !dialog.Visible)
                    return;
                dialog.textBoxText.Text = text;
                (ok ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
            };
            // The handler is removed in finally, so a failing act cannot leave it answering
            // dialogs in later tests.
            Application.Idle += answer;
            try { act(); }
            finally { Application.Idle -= answer; }
        }

        [Fact]
        public void Angle_ThreeClicks_LabelsTheAngleAtTheSecondPoint()
        {
            ImageAngleTool tool = new ImageAngleTool();
            DisplayView2D view = Show(tool);

            // The vertex is (4, 4), with arms toward (14, 4) and (14, 14). The directions (10, 0)
            // and (10, 10) meet at 45°.
            Click(view, new[] { 14.0, 4 }, new[] { 4.0, 4 }, new[] { 14.0, 14 });

            Assert.Equal(45.0, Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber())).GetAngle(), 1);
            Assert.Equal(new[] { "45.0" }, Labels(view));
        }

        [Fact]
        public void PickText_AtTheLabelsWorldPoint_HitsIt()
        {
            AngleToolActor angle = new AngleToolActor();
            angle.SetTextPosition(4, 4, 3);

            // A pick at the label's own world point hits it; 4 mm further along x misses.
            Assert.True(angle.PickText(4, 4, 3));
            Assert.False(angle.PickText(8, 4, 3));
        }

        [Fact]
        public void CobbAngle_ThreeClicks_LabelsTheAngleAtTheSecondPoint()
        {
            CobbAngleTool tool = new CobbAngleTool();
            DisplayView2D view = Show(tool);

            // The arms (10, 0) and (0, 10) from the vertex (4, 4) meet at a right angle.
            Click(view, new[] { 14.0, 4 }, new[] { 4.0, 4 }, new[] { 4.0, 14 });

            Assert.Single(tool.GetToolsBySlice(view.GetSliceNumber()));
            Assert.Equal(new[] { "90.0" }, Labels(view));
        }

        [Fact]
        public void Arrow_DragAndOk_LabelsTheArrowWithTheTextPaddedToEvenLength()
        {
            ImageArrowTool tool = new ImageArrowTool();
            DisplayView2D view = Show(tool);

            Answering("abc", true, () => ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 4, 4), ViewHost.ToDisplay(view, 14, 10)));

            // The three characters of abc are padded with an underscore to four.
            Assert.Equal(new[] { "abc_" }, Labels(view));
        }

        [Fact]
        public void Arrow_Drag_PutsBothEndMarkersAtOneHeight()
        {
            ImageArrowTool tool = new ImageArrowTool();
            DisplayView2D view = Show(tool);

            Answering("abc", true, () => ViewHost.Drag(view.GetInteractor(), ViewHost.ToDisplay(view, 4, 4), ViewHost.ToDisplay(view, 14, 10)));

            // There are two raised markers, and both sit at z = 5.
            Assert.Equal(new[] { 5.0, 5 }, RaisedActorHeights(view));
        }

        [Fact]
        public void TextNote_ClickAndOk_PlacesTheText()
        {
            ImageTextTool tool = new ImageTextTool();
            DisplayView2D view = Show(tool);

            Answering("note", true, () => Click(view, new[] { 4.0, 4 }));

            Assert.Equal(new[] { "note" }, Labels(view));
        }

        [Fact]
        public void TextNote_Cancel_AddsNoText()
        {
            ImageTextTool tool = new ImageTextTool();
            DisplayView2D view = Show(tool);

            Answering("note", false, () => Click(view, new[] { 4.0, 4 }));

            // Cancel leaves no visible label, not even a blank one.
            Assert.Empty(Labels(view));
        }

        [Fact]
        public void Pixel_Click_LabelsTheValueUnderTheMarker()
        {
            ImagePixelTool tool = new ImagePixelTool();
            DisplayView2D view = Show(tool);

            // The label must hold the value of the voxel under the click, so it checks the
            // world-to-pixel lookup. The shown slice adds 1000 per slice to the value.
            Click(view, new[] { 6.0, 3 });

            // World (6, 3) at 0.5 mm per pixel is column 12, row 6 of the shown slice.
            Assert.Equal(new[] { Value(12, 6, view.GetSliceNumber()).ToString() }, Labels(view));
        }

        [Fact]
        public void PressOutsideTheImage_DrawsNothing()
        {
            ImagePixelTool tool = new ImagePixelTool();
            DisplayView2D view = Show(tool);

            // The point (-3, 3) lies left of the image.
            Click(view, new[] { -3.0, 3 });

            Assert.Empty(Labels(view));
        }

        [Fact]
        public void ItemDraggedOffTheImage_IsPickedAgainByAPressOnIt()
        {
            // Each tool with the clicks that draw its item; the first lies on the item.
            var cases = new (ImageToolBase2D, double[][])[]
            {
                (new ImageAngleTool(), new[] { new[] { 14.0, 4 }, new[] { 4.0, 4 }, new[] { 14.0, 14 } }),
                (new ImageTextTool(), new[] { new[] { 4.0, 4 } }),
                (new ImagePixelTool(), new[] { new[] { 6.0, 3 } }),
            };
            // Each case gets its own view. Answering wraps all input because the text tool opens
            // its dialog on the click, while the other tools open none.
            foreach (var (tool, clicks) in cases)
            {
                DisplayView2D view = Show(tool);
                int[] on = ViewHost.ToDisplay(view, clicks[0][0], clicks[0][1]);
                Answering("new", true, () =>
                {
                    Click(view, clicks);
                    // The item is dragged from its first point toward (-3, 3), beside the image.
                    ViewHost.Drag(view.GetInteractor(), on, ViewHost.ToDisplay(view, -3, 3));
                    int props = view.GetRenderer().GetViewProps().GetNumberOfItems();

                    // A press back at the first click point must add no prop, so it picks up what
                    // is there instead of starting a new item.
                    ViewHost.Press(view.GetInteractor(), on);

                    Assert.Equal(props, view.GetRenderer().GetViewProps().GetNumberOfItems());
                });
            }
        }

        [Fact]
        public void CobbAngle_DraggingPoint2_PutsTheDottedLineAtPoint1MirroredThroughItsOwnArm()
        {
            CobbAngleTool tool = new CobbAngleTool();
            DisplayView2D view = Show(tool);
            // Two Cobb angles are drawn. Only the first one's point 2 is dragged, from (4, 14) to
            // (4, 10), after a hover over it.
            Click(view, new[] { 14.0, 4 }, new[] { 4.0, 4 }, new[] { 4.0, 14 });
            Click(view, new[] { 18.0, 12 }, new[] { 12.0, 12 }, new[] { 12.0, 18 });
            int[] point2 = ViewHost.ToDisplay(view, 4, 14);

            ViewHost.Move(view.GetInteractor(), point2);
            ViewHost.Drag(view.GetInteractor(), point2, ViewHost.ToDisplay(view, 4, 10));

            // The first angle's dotted line runs from point 1 (14, 4) to point 3: the midpoint of
            // point 1 and the centre, (9, 4), doubled less point 2. It is the first actor drawn as points.
            vtkPropCollection props = view.GetRenderer().GetViewProps();
            vtkActor dotted = Enumerable.Range(0, props.GetNumberOfItems()).Select(i => props.GetItemAsObject(i))
                .OfType<vtkActor>().First(a => a.GetProperty().GetRepresentation() == 0);
            // Point 3 is 2 × (9, 4) − (4, 10) = (14, −2), so the line's x bounds are 14 and 14 and
            // its y bounds are −2 and 4. Math.Round absorbs the pixel rounding.
            Assert.Equal(new[] { 14.0, 14, -2, 4 }, dotted.GetBounds().Take(4).Select(v => Math.Round(v)));
        }

        [Fact]
        public void DraggingTheVertex_MovesItAndRelabelsTheAngle()
        {
            // Arms to (14, 4) and point 2; the vertex moves from (4, 4) to (4, 9) (to a pixel's rounding).
            var cases = new (ImageToolBase2D, double[], double)[]
            {
                (new ImageAngleTool(), new[] { 14.0, 14 }, 53.1),
                (new CobbAngleTool(), new[] { 4.0, 14 }, 116.6),
            };
            foreach (var (tool, point2, angle) in cases)
            {
                DisplayView2D view = Show(tool);
                Click(view, new[] { 14.0, 4 }, new[] { 4.0, 4 }, point2);
                int[] vertex = ViewHost.ToDisplay(view, 4, 4);

                // The hover at the vertex comes first, so the press moves that vertex: a single
                // label remains afterwards.
                ViewHost.Move(view.GetInteractor(), vertex);
                ViewHost.Drag(view.GetInteractor(), vertex, ViewHost.ToDisplay(view, 4, 9));

                // For the angle tool, arms (10, −5) and (10, 5) from (4, 9) give 2 × atan(0.5) =
                // 53.1°. For the Cobb tool, arms (10, −5) and (0, 5) have cosine −25 / (√125 × 5)
                // ≈ −0.447, giving 116.6°. Precision 0 compares both values in whole degrees.
                Assert.Equal(angle, double.Parse(Assert.Single(Labels(view))), 0);
            }
        }

        [Fact]
        public void CobbAngle_ClearWhileDrawingOrHovering_LeavesTheToolUsable()
        {
            CobbAngleTool tool = new CobbAngleTool();
            DisplayView2D view = Show(tool);
            vtkRenderWindowInteractor iren = view.GetInteractor();
            // Cleared after the first press of a drawing, then moved.
            ViewHost.Press(iren, ViewHost.ToDisplay(view, 14, 4));
            // Clear comes between the first press and the next move, and that move must not fail.
            tool.Clear();
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 4, 4));

            // Cleared while a drawn angle is hovered, then pressed and released beside the image.
            Click(view, new[] { 14.0, 4 }, new[] { 4.0, 4 }, new[] { 4.0, 14 });
            // The point (9, 4) lies on the first arm, halfway between (14, 4) and (4, 4), so the
            // angle is hovered when cleared.
            ViewHost.Move(iren, ViewHost.ToDisplay(view, 9, 4));
            tool.Clear();
            // A click beside the image after the clear must neither fail nor add an angle.
            Click(view, new[] { -3.0, 3 });

            Assert.Empty(tool.GetToolsBySlice(view.GetSliceNumber()));
        }

        [Fact]
        public void ResetVisibleBySlice_HidesTheItemsOfAnotherSlice()
        {
            ImageAngleTool tool = new ImageAngleTool();
            DisplayView2D view = Show(tool);
            Click(view, new[] { 14.0, 4 }, new[] { 4.0, 4 }, new[] { 14.0, 14 });

            // After the slice changes, ResetVisibleBySlice hides the angle drawn on the earlier
            // slice. Stepping back and resetting again shows the same 45.0 label.
            view.NextSlice();
            tool.ResetVisibleBySlice();
            Assert.Empty(Labels(view));

            view.PreSlice();
            tool.ResetVisibleBySlice();
            Assert.Equal(new[] { "45.0" }, Labels(view));
        }
    }
}
