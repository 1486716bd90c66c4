/*
 * Tests the film and multi-image pages over three series, and the single ViewRendererItem that
 * fills each slot. The page views lay the slices of all series out as one flat sequence, cut into
 * pages of rows times columns. Window/level is set on every item, while zoom and roll act once on
 * the single camera shared through SetOrigVtkCamera. The items add check state, a border colour
 * and a side ruler. Shown reads back which series and slice each slot displays by comparing image
 * actor inputs.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Kitware.VTK;
using Melvevan.WS.Service;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class FilmTests
    {
        /// <summary>Three series of 3, 2 and 4 slices, each with an image info (the film counts a series without one as one image).</summary>
        private static List<ImageData> ThreeSeries()
        {
            // 8 x 8 volumes with 3, 2 and 4 slices give 9 slices in all. In flat order, indices
            // 0..2 are series 0, 3..4 series 1 and 5..8 series 2.
            return new[] { 3, 2, 4 }.Select((slices, s) =>
            {
                ImageData series = new ImageData();
                series.AddImageData(ViewHost.Volume(8, 8, slices, new[] { 1.0, 1.0, 1.0 }, (x, y, z) => 0));
                series.SetImageInfor(new ImageDataInfor());
                return series;
            }).ToList();
        }

        /// <summary>
        /// A 400 x 400 window and a 2 x 2 layout, so each page holds 4 slots. The camera is handed
        /// over before InitView here.
        /// </summary>
        private static FilmMultiDisplayView Film(List<ImageData> series, vtkCamera camera)
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(400, 400) };
            FilmMultiDisplayView film = new FilmMultiDisplayView();
            film.SetInteractor(control.RenderWindow.GetInteractor());
            film.SetImageDataList(series);
            film.SetOrigVtkCamera(camera);
            film.InitView(0, new[] { 2, 2 });
            return film;
        }

        /// <summary>(series, slice) shown in each slot, read from the image actors.</summary>
        private static (int, int)[] Shown(List<ViewRendererItem> items, List<ImageData> series)
        {
            // Finds the series by reference, comparing each series' image with the actor's input,
            // so a slot showing no known series reads as -1.
            return items.Select(item => (series.FindIndex(s => s.GetImage() == item.GetImageActor().GetInput()), item.GetImageActor().GetZSlice())).ToArray();
        }

        [Fact]
        public void FilmPages_NineSlicesOnATwoByTwoFilm_GiveThreePages_PageOneContinuesTheSeries_ZoomAndRollActOnce()
        {
            List<ImageData> series = ThreeSeries();
            vtkCamera camera = vtkCamera.New();
            FilmMultiDisplayView film = Film(series, camera);

            // Page 0 is shown first and page 1 after it, so the asserts check the state left by
            // the later page.
            film.ShowImage(0);
            film.ShowImage(1);
            // The scale is read before zooming. With four items, zooming each one by 2 would leave
            // a sixteenth instead of the half checked below.
            double scale = camera.GetParallelScale();
            film.Zoom(2);
            film.Roll(90);

            // 9 slices over 4 slots need 3 pages.
            Assert.Equal(3, film.GetPageCount());
            // Page 1 is flat indices 4..7: index 4 is series 1 slice 1, and 5..7 are series 2
            // slices 0..2.
            Assert.Equal(new[] { (1, 1), (2, 0), (2, 1), (2, 2) }, Shown(film.GetRenderList(), series));
            Assert.Equal(scale / 2, camera.GetParallelScale(), 6);
            Assert.Equal(90, camera.GetRoll(), 6);
        }

        [Fact]
        public void MultiImagePage_WindowLevelOnEveryItem_ZoomAndRollOnceOnTheSharedCamera()
        {
            List<ImageData> series = ThreeSeries();
            RenderWindowControl control = new RenderWindowControl { Size = new Size(400, 400) };
            MultiDisplayView2D view = new MultiDisplayView2D();
            view.SetInteractor(control.RenderWindow.GetInteractor());
            view.SetImageDataList(series);
            view.InitView(0, new[] { 2, 2 });
            vtkCamera camera = vtkCamera.New();
            // Here the camera is set after InitView, and zoom and roll must still land on it.
            view.SetOrigVtkCamera(camera);
            view.ShowImage(0);
            double scale = camera.GetParallelScale();

            view.SetWWWL(400, 40);
            view.Zoom(2);
            view.Roll(90);

            // Page 0 is flat indices 0..3: series 0's three slices, then series 1 slice 0.
            Assert.Equal(new[] { (0, 0), (0, 1), (0, 2), (1, 0) }, Shown(view.GetRenderList(), series));
            // Every slot, not only the first, must carry WW 400 and WL 40.
            Assert.All(view.GetRenderList(), item => Assert.Equal((400.0, 40.0), (item.GetWW(), item.GetWL())));
            Assert.Equal(scale / 2, camera.GetParallelScale(), 6);
            Assert.Equal(90, camera.GetRoll(), 6);
        }

        [Fact]
        public void TwoQuickPresses_OnAMultiImagePage_RaiseDoubleClickActionOnce()
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(200, 200) };
            MultiDisplayView2D view = new MultiDisplayView2D();
            view.SetInteractor(control.RenderWindow.GetInteractor());
            int raised = 0;
            view.DoubleClickAction = sender => raised++;

            // Both presses and releases are at the same point. The first pair alone must not count
            // as a double click.
            int[] p = { 50, 50 };
            ViewHost.Press(view.GetWindowInteractor(), p);
            ViewHost.Release(view.GetWindowInteractor(), p);
            Assert.Equal(0, raised);
            ViewHost.Press(view.GetWindowInteractor(), p);
            ViewHost.Release(view.GetWindowInteractor(), p);

            Assert.Equal(1, raised);
        }

        [Fact]
        public void CheckingAnItem_MarksItsFilmItem_AndTurnsItsBorderOrange()
        {
            ViewRendererItem item = new ViewRendererItem();
            ShowFilmImage filmItem = new ShowFilmImage();
            item.SetShowFilmImage(filmItem);
            item.BorderOn();

            // Setting isChecked on the item must carry over to the film item it holds, whose flag
            // is spelled isCheckd.
            item.isChecked = true;

            Assert.True(filmItem.isCheckd);
            // Orange is RGB 255, 165, 0 scaled to 0..1.
            Assert.Equal(new[] { 1.0, 165 / 255.0, 0.0 }, item.GetBorderActor().GetProperty().GetColor());
        }

        [Fact]
        public void BorderOn_AfterClear_ShowsTheBorderAgain()
        {
            ViewRendererItem item = new ViewRendererItem();
            item.BorderOn();

            // Clear takes props off the renderer. BorderOn afterwards must add the border actor
            // back, so HasViewProp returns 1.
            item.Clear();
            item.BorderOn();

            Assert.Equal(1, item.GetRenderer().HasViewProp(item.GetBorderActor()));
        }

        [Fact]
        public void DeletedItem_TakesNoSlot_AndTheNextSliceMovesIntoIt()
        {
            List<ImageData> series = ThreeSeries();
            FilmMultiDisplayView film = Film(series, vtkCamera.New());
            // Entry 1 is series 0 slice 1. initShowImage must run after the flag is set so the
            // layout is rebuilt without it.
            film.allFilmImageList[1].isDeleted = true;

            film.initShowImage();
            film.ShowImage(0);

            // The 8 remaining slices fill exactly 2 pages, and slice 2 of series 0 moves up into
            // slot 1.
            Assert.Equal(2, film.GetPageCount());
            Assert.Equal(new[] { (0, 0), (0, 2), (1, 0), (1, 1) }, Shown(film.GetRenderList(), series));
        }

        [Fact]
        public void SideRuler_StandsRightOfTheImageCentredOnIt_AtSpacingTimesSlice()
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(200, 200) };
            ViewRendererItem item = new ViewRendererItem();
            control.RenderWindow.AddRenderer(item.GetRenderer());
            // 16 x 8 x 10 voxels at 0.5 spacing, and slice 8 sits at z = 4.
            item.SetImageData(ViewHost.Volume(16, 8, 10, new[] { 0.5, 0.5, 0.5 }, (x, y, z) => 0));
            item.SetSliceNumber(8);
            item.ShowImage();
            // The film item is set before SideRulerOn, because the ruler is built from the item's
            // data and slice.
            item.SetShowFilmImage(new ShowFilmImage());

            item.SideRulerOn();
            item.SetSideRulerVisible(true);

            vtkActorCollection actors = item.GetRenderer().GetActors();
            // Actor 0 is the ruler line and actor 1 its ticks.
            vtkActor ruler = (vtkActor)actors.GetItemAsObject(0);
            // The image spans x 0..7.5 and y 0..3.5: the ruler's x is 2 * 4 + 50, its y the centre row's 2.
            Assert.Equal(1, ruler.GetVisibility());
            Assert.Equal(new[] { 58, 2, 0.5 * 8 + 5 }, ruler.GetPosition());
            // The line and its ticks lie in that one plane.
            Assert.Equal(9, ruler.GetBounds()[4]);
            Assert.Equal(9, ((vtkActor)actors.GetItemAsObject(1)).GetBounds()[4]);
        }

        [Fact]
        public void Item_BeforeShowImage_GivesItsDataAndBuildsTheRuler_ResetCameraKeepsTheSlice()
        {
            RenderWindowControl control = new RenderWindowControl { Size = new Size(200, 200) };
            ViewRendererItem item = new ViewRendererItem();
            control.RenderWindow.AddRenderer(item.GetRenderer());
            vtkImageData data = ViewHost.Volume(16, 8, 10, new[] { 0.5, 0.5, 0.5 }, (x, y, z) => 0);
            // The data and slice are set before ShowImage. Both the accessor and the ruler must
            // work from these alone.
            item.SetImageData(data);
            item.SetSliceNumber(4);
            item.SetShowFilmImage(new ShowFilmImage());

            Assert.Same(data, item.GetVtkImageData());
            item.SideRulerOn();
            // Any actor in the renderer shows that the ruler was built without ShowImage having
            // run.
            Assert.NotEqual(0, item.GetRenderer().GetActors().GetNumberOfItems());

            item.ShowImage();
            // ResetCamera must not move the image actor off slice 4.
            item.ResetCamera();
            Assert.Equal(4, item.GetImageActor().GetZSlice());
        }
    }
}
