/*
 * Shows volume images as 2D slices with VTK, keeping a stack of image layers and a collection of
 * mask overlays on the same slice. Window/level, color and pick settings go to one current layer,
 * while slice stepping, reslice planes and modes act on every layer or only on the first. The
 * constructor hooks mouse handlers onto an image interactor style, but InitWidget must attach that
 * style before any handler fires. The handlers report focus, detect double clicks from press
 * timing, and show a context menu on a right click that did not drag. A scout index is kept apart
 * from the slices and clamped to an image list passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class DisplayView2D : DisplayViewBase
    {
        /// <summary>
        /// Reslice axis index passed to SetResliceAxes for every actor or mask created or updated
        /// afterwards; changing it leaves existing actors on their old axes.
        /// </summary>
        protected int sliceOrientation = 2;

        /// <summary>
        /// Image layers in the order they were added; index 0 is the base image that thickness,
        /// projection mode and new masks read from, so those calls throw when the list is empty.
        /// </summary>
        protected List<ImageActor> actorList;
        /// <summary>
        /// Target of window/level, color and pickable calls; null before the first ShowImage and
        /// after ClearActorList.
        /// </summary>
        protected ImageActor currentActor;
        protected vtkInteractorStyleImage imageStyle;
        protected MaskActorCollection maskList;
        /// <summary>
        /// Slice given to actors created by the single-argument ShowImage; it is set by
        /// SetSliceNumber and captured by the lookup-table ShowImage, but not by PreSlice or
        /// NextSlice.
        /// </summary>
        protected int sliceNumber;
        /// <summary>
        /// Display position stored on right press and compared on right release to tell a click
        /// from a drag.
        /// </summary>
        private int[] curPos;
        /// <summary>
        /// Double-click state: a first press sets isSingleClicked and clickTime, a quick second
        /// press sets isDoubleClick, and the left release consumes it.
        /// </summary>
        private bool isSingleClicked;
        private DateTime clickTime;
        private bool isDoubleClick;
        private ContextMenuStrip formMenu;
        private RenderWindowControl menuTarget;

        public double recordWW;
        public double recordWL;
        public double recordRoll;
        public bool isSending2Film = false;
        public bool isScoutData = false;
        public int indexOfScoutImage;

        public double[] recordCameraPosition = new double[3];
        public double[] recordCameraFocalPoint = new double[3];
        public double recordParallelScale = 1;

        /// <summary>
        /// Handlers are bound here, but the style only receives events after InitWidget installs it
        /// on the interactor.
        /// </summary>
        public DisplayView2D()
        {
            actorList = new List<ImageActor>();
            maskList = new MaskActorCollection();
            imageStyle = vtkInteractorStyleImage.New();
            imageStyle.LeftButtonPressEvt += ImageStyle_LeftButtonPressEvt;
            imageStyle.LeftButtonReleaseEvt += ImageStyle_LeftButtonReleaseEvt;
            imageStyle.RightButtonPressEvt += ImageStyle_RightButtonPressEvt;
            imageStyle.MiddleButtonPressEvt += ImageStyle_MiddleButtonPressEvt;
            imageStyle.MouseWheelForwardEvt += ImageStyle_MouseWheelForwardEvt;
            imageStyle.MouseWheelBackwardEvt += ImageStyle_MouseWheelBackwardEvt;
        }

        public void SetSliceOrientation(int v)
        {
            sliceOrientation = v;
        }

        public void SetColorLevel(double c)
        {
            // Does nothing when no image is shown, so callers may set window/level before
            // ShowImage without error.
            ImageActor actor = currentActor;
            if (actor == null)
            {
                return;
            }

            actor.GetImageActor().GetProperty().SetColorLevel(c);
        }

        public void SetColorWindow(double w)
        {
            ImageActor actor = currentActor;
            if (actor == null)
            {
                return;
            }

            actor.GetImageActor().GetProperty().SetColorWindow(w);
        }

        /// <summary>
        /// 设置Z轴切片
        /// </summary>
        /// <param name="z"></param>
        public void SetSliceNumber(int z)
        {
            // Each image layer gets the slice and is updated, then its reslice is told the slice
            // too; masks are moved and updated separately, so images and overlays stay on the same
            // slice.
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                actorList.ElementAt(i).SetSliceNumber(z);
                actorList.ElementAt(i).Update();
                actorList.ElementAt(i).GetMaskReslice().SetSliceNumber(z);
            }

            for (int i = 0, n = maskList.GetCount(); i < n; i++)
            {
                maskList.GetActorAt(i).GetMaskReslice().SetSliceNumber(z);
                maskList.GetActorAt(i).GetMaskReslice().Update();
            }

            sliceNumber = z;
        }

        /// <summary>
        /// Sets current actor.
        /// </summary>
        public void SetCurrentActor(int n)
        {
            // ElementAt on a List uses its indexer, so an index outside 0..Count-1 throws instead
            // of leaving currentActor unchanged.
            currentActor = actorList.ElementAt(n);
        }

        /// <summary>
        /// Sets the 2D actor's color.
        /// </summary>
        public void SetColor(double r, double g, double b)
        {
            // Unlike SetColorLevel there is no null check, so this throws when no current actor
            // exists.
            currentActor.SetColor(r, g, b, 1.0);
        }

        /// <summary>
        /// Sets the 2D actor's color.
        /// </summary>
        public void SetColor(vtkLookupTable lookupTable)
        {
            // The lookup table replaces the property's color mapping for the current layer only.
            currentActor.GetImageActor().GetProperty().SetLookupTable(lookupTable);
        }

        /// <summary>
        /// Sets whether 2D actor is pickable.
        /// </summary>
        public void SetPickable(int p)
        {
            currentActor.GetImageActor().SetPickable(p);
        }

        /// <summary>
        /// Gets the color level.
        /// </summary>
        public double GetColorLevel()
        {
            if (currentActor == null)
            {
                // Zero is also returned when nothing is shown, so zero alone does not prove an
                // image exists.
                return 0;
            }

            return currentActor.GetImageActor().GetProperty().GetColorLevel();
        }

        /// <summary>
        /// Gets the colow window.
        /// </summary>
        public double GetColorWindow()
        {
            if (currentActor == null)
            {
                return 0;
            }

            return currentActor.GetImageActor().GetProperty().GetColorWindow();
        }

        public double GetParallelScale()
        {
            return windowRenderer.GetActiveCamera().GetParallelScale();
        }

        /// <summary>
        /// Gets the Z axis slice number.
        /// </summary>
        public int GetSliceNumber()
        {
            if (currentActor == null)
            {
                return 0;
            }

            // Read from the current layer's reslice rather than the sliceNumber field, so it
            // reflects PreSlice and NextSlice steps too.
            return currentActor.GetMaskReslice().GetSliceNumber();
        }

        /// <summary>
        /// Gets the Z axis max slice number.
        /// </summary>
        public int GetSliceMax()
        {
            if (currentActor == null)
            {
                return 0;
            }

            return currentActor.GetMaskReslice().GetSliceMax();
        }

        /// <summary>
        /// Returns the image data.
        /// </summary>
        public vtkImageData GetInputData()
        {
            return currentActor.GetInputData();
        }

        /// <summary>
        /// Returns the ImageActor.
        /// </summary>
        public ImageActor GetImageActor(int n)
        {
            // Only indices at or past Count become null; a negative n goes on to ElementAt.
            if (actorList == null || actorList.Count == 0 || n >= actorList.Count)
            {
                return null;
            }
            return actorList.ElementAt(n);
        }

        public int NumberOfActors()
        {
            return actorList.Count();
        }

        public void Zoom(double d)
        {
            windowRenderer.GetActiveCamera().Zoom(d);
        }

        public void InitWidget()
        {
            windowInteractor.SetInteractorStyle(imageStyle);
        }

        /// <summary>
        /// Displays the image.
        /// </summary>
        public virtual void ShowImage(vtkImageData img)
        {
            // Each call adds a new layer on top of the earlier ones and makes it current, starting
            // it on the stored slice and orientation.
            currentActor = new ImageActor();
            currentActor.SetImageData(img);
            currentActor.SetResliceAxes(sliceOrientation);
            currentActor.SetSliceNumber(sliceNumber);

            currentActor.InitActor();

            actorList.Add(currentActor);
            windowRenderer.AddActor(currentActor.GetImageActor());
            // Parallel projection keeps pixel spacing uniform; the camera is then fitted to the
            // new input's bounds, not to the whole stack.
            windowRenderer.GetActiveCamera().SetParallelProjection(1);

            double[] bounds = currentActor.GetImageActor().GetInput().GetBounds();
            windowRenderer.ResetCamera(bounds[0], bounds[1], bounds[2], bounds[3], bounds[4], bounds[5]);
        }

        public void UpdateImage(vtkImageData img)
        {
            // Reuses the current layer without adding it to the renderer again, goes back to slice
            // 0 and refits the camera to the new data.
            currentActor.SetImageData(img);
            currentActor.SetResliceAxes(sliceOrientation);
            currentActor.SetSliceNumber(0);
            currentActor.InitActor();

            double[] bounds = currentActor.GetImageActor().GetInput().GetBounds();
            windowRenderer.ResetCamera(bounds[0], bounds[1], bounds[2], bounds[3], bounds[4], bounds[5]);
        }

        public void UpdateImageData(vtkImageData img)
        {
            // Keeps the current slice and camera, so this suits replacing data of the same shape
            // without a view jump.
            currentActor.SetImageData(img);
            currentActor.SetResliceAxes(sliceOrientation);

            currentActor.Update();
        }

        /// <summary>
        /// Displays the image with a preset lut.
        /// </summary>
        public void ShowImage(vtkImageData img, vtkLookupTable lut)
        {
            if (currentActor != null)
            {
                // Carries the slice shown by the previous current layer over to the new one so an
                // added overlay lines up.
                sliceNumber = currentActor.GetMaskReslice().GetSliceNumber();
            }

            currentActor = new ImageActor();
            currentActor.SetImageData(img);
            currentActor.SetResliceAxes(sliceOrientation);
            // Here InitActor runs before SetSliceNumber, while the other overload sets the slice
            // first.
            currentActor.InitActor();

            currentActor.SetSliceNumber(sliceNumber);

            currentActor.GetImageActor().GetProperty().SetLookupTable(lut);
            //设置窗宽窗位
            currentActor.GetImageActor().GetProperty().SetColorLevel(1.5);
            // Level 1.5 with window 3 maps values from 1.5 - 3/2 = 0 to 1.5 + 3/2 = 3 across the
            // lookup table.
            currentActor.GetImageActor().GetProperty().SetColorWindow(3);

            if (actorList.Count() > 0)
            {
                // Every layer after the first is made unpickable, so picks land on the base image.
                currentActor.GetImageActor().SetPickable(0);
            }
            ;

            actorList.Add(currentActor);
            windowRenderer.AddActor(currentActor.GetImageActor());

            // Current goes back to the base layer, so later window/level calls change the base
            // image and not the overlay just added.
            currentActor = actorList.ElementAt(0);
        }

        public bool IsImageExist()
        {
            if (actorList.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 设置切线厚度
        /// </summary>
        /// <param name="d"></param>
        public void SetSliceThickness(double d)
        {
            // Thickness is applied to the base layer's reslice only; other layers and masks keep
            // theirs.
            actorList.ElementAt(0).GetMaskReslice().SetThickness(d);
            actorList.ElementAt(0).Update();
        }

        /// <summary>
        /// Apply preslice image funtion.
        /// </summary>
        public virtual void PreSlice()
        {
            // Steps every layer and mask one slice back; the sliceNumber field is left as it was.
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                actorList.ElementAt(i).PreSlice();
            }

            for (int i = 0, n = maskList.GetCount(); i < n; i++)
            {
                maskList.GetActorAt(i).GetMaskReslice().PreSlice();
                maskList.GetActorAt(i).GetMaskReslice().Update();
            }
        }

        /// <summary>
        /// Apply nextslice image funtion.
        /// </summary>
        public virtual void NextSlice()
        {
            // Steps every layer and mask one slice forward, in the same order as PreSlice.
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                actorList.ElementAt(i).NextSlice();
            }

            for (int i = 0, n = maskList.GetCount(); i < n; i++)
            {
                maskList.GetActorAt(i).GetMaskReslice().NextSlice();
                maskList.GetActorAt(i).GetMaskReslice().Update();
            }
        }

        public void RollCamera(double d)
        {
            windowRenderer.GetActiveCamera().Roll(d);
        }

        public void ResetRollCamera()
        {
            // Rolling by the negative of the current roll brings it back to zero; for example a
            // roll of 30 is undone by Roll(-30).
            double before = windowRenderer.GetActiveCamera().GetRoll();
            windowRenderer.GetActiveCamera().Roll(-1 * before);
        }

        public void Reset()
        {
            ResetCamera();
        }

        public void ResetCamera()
        {
            // Fits to the bounds of the current layer's reslice output, then zooms by 1.3 so the
            // slice fills more of the view, and renders.
            double[] bounds = currentActor.GetMaskReslice().GetOutput().GetBounds();
            windowRenderer.ResetCamera(bounds[0], bounds[1], bounds[2], bounds[3], bounds[4], bounds[5]);
            windowRenderer.GetActiveCamera().Zoom(1.3);

            windowInteractor.Render();
        }


        /// <summary>
        /// Update the mask data.
        /// </summary>
        public void UpdateMaskData()
        {
            // Only masks are re-executed; image layers are updated through UpdateActor.
            for (int i = 0, n = maskList.GetCount(); i < n; i++)
            {
                maskList.GetActorAt(i).GetMaskReslice().Update();
            }
        }

        /// <summary>
        /// Add a mask data.
        /// </summary>
        public virtual void AddMaskData(vtkImageData mData, double r, double g, double b, double a = 1.0)
        {
            // The mask is built on the stored orientation and copies the base layer's current
            // slice, so it needs at least one image layer.
            MaskActor maskActor = new MaskActor("");
            maskActor.SetImageData(mData);
            maskActor.SetColor(r, g, b, a);
            maskActor.SetResliceAxes(sliceOrientation);
            maskActor.InitActor();

            maskActor.GetMaskReslice().SetSliceNumber(actorList.ElementAt(0).GetMaskReslice().GetSliceNumber());
            maskActor.GetMaskReslice().Update();
            windowRenderer.AddActor(maskActor.GetImageActor());
            maskList.AddActor(maskActor);
            // Renders at once so the new overlay shows without waiting for other interaction.
            windowInteractor.Render();
        }

        public MaskActorCollection GetMaskCollection()
        {
            return maskList;
        }

        /// <summary>
        /// Updates current actor.
        /// </summary>
        public void UpdateActor()
        {
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                // Re-executes every layer, for example after the reslice planes or modes were
                // changed.
                actorList.ElementAt(i).Update();
            }
        }

        public void SetReslicePlaneX(double v1, double v2, double v3)
        {
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                // Plane settings go to every image layer but not to masks, and no Update is called
                // here.
                actorList.ElementAt(i).GetMaskReslice().SetPlaneX(v1, v2, v3);
            }
        }

        public void SetReslicePlaneY(double v1, double v2, double v3)
        {
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                actorList.ElementAt(i).GetMaskReslice().SetPlaneY(v1, v2, v3);
            }
        }

        public void SetReslicePlaneZ(double v1, double v2, double v3)
        {
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                actorList.ElementAt(i).GetMaskReslice().SetPlaneZ(v1, v2, v3);
            }
        }

        public void InitializeReslice()
        {
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                // Each layer's reslice is reinitialised and then its actor updated so the output
                // reflects the reset.
                actorList.ElementAt(i).GetMaskReslice().Initialize();
                actorList.ElementAt(i).Update();
            }
        }

        /// <summary>
        /// Initializes current actor.
        /// </summary>
        public void Initialize()
        {
            currentActor.InitActor();

            // Moves the camera through the base class's SetCameraPos with 0 after the current
            // layer is reinitialised.
            SetCameraPos(0);
        }

        public void SetModeToMean()
        {
            // Mean, max and min projection modes act on the base layer only and update it right
            // away.
            actorList.ElementAt(0).GetMaskReslice().SetModeToMean();
            actorList.ElementAt(0).Update();
        }

        public void SetModeToMIP()
        {
            actorList.ElementAt(0).GetMaskReslice().SetModeToMax();
            actorList.ElementAt(0).Update();
        }

        public void SetModeToMin()
        {
            actorList.ElementAt(0).GetMaskReslice().SetModeToMin();
            actorList.ElementAt(0).Update();
        }

        public void ClearActor()
        {
            // Empties the list and drops the base class's text and pixel actors without removing
            // anything from the renderer; currentActor keeps its value.
            actorList.Clear();
            inforText = null;
            oritationText = null;
            pixelActor = null;
        }

        public void ClearActorList()
        {
            for (int i = 0, n = actorList.Count(); i < n; i++)
            {
                // Removes each image layer from the renderer before clearing; masks stay in the
                // renderer and in maskList.
                windowRenderer.RemoveActor(actorList.ElementAt(i).GetImageActor());
            }

            currentActor = null;
            actorList.Clear();
        }

        public void SetRightButtonContextMenu(ContextMenuStrip menu, RenderWindowControl rwc)
        {
            menuTarget = rwc;
            formMenu = menu;

            // Unsubscribing first means repeated calls leave a single context-menu handler.
            RemoveRightButtonContextMenu();
            imageStyle.RightButtonReleaseEvt += ImageStyle_RightButtonContextMenuEvt;
        }

        public void RemoveRightButtonContextMenu()
        {
            imageStyle.RightButtonReleaseEvt -= ImageStyle_RightButtonContextMenuEvt;
        }

        #region 链表用支
        public int SetScoutImageSlice(int slice, ImageData im)
        {
            // Indices outside 0..Count-1 are ignored; with 5 images, slice 7 leaves the previous
            // index and returns it.
            if (slice < im.GetImageList().Count && slice >= 0)
            {
                indexOfScoutImage = slice;
            }

            return indexOfScoutImage;
        }

        public int GetNextScoutImage(ImageData im)
        {
            // Stops at the last image; with 5 images the index never goes past 4.
            if(indexOfScoutImage < im.GetImageList().Count - 1)
            {
                indexOfScoutImage++;
            }
            return indexOfScoutImage;            
        }

        public int GetPreScoutImage()
        { 
            // Stops at zero.
            if(indexOfScoutImage > 0)
            {
                indexOfScoutImage--;
            }
            return indexOfScoutImage;
        }
        #endregion


        #region event
        private void ImageStyle_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Left presses are ignored while isSending2Film is set, so no focus or double-click
            // handling happens then.
            if (isSending2Film)
            {
                return;
            }

            GetFocusRenderWindowAction?.Invoke(viewWindow);

            if (isSingleClicked)
            {
                // A second press within 180 ms counts as a double click; presses at 0 and 150 ms
                // set isDoubleClick, while presses at 0 and 250 ms just start a new single click.
                if ((DateTime.Now - clickTime).TotalMilliseconds < 180)
                {
                    isDoubleClick = true;
                    isSingleClicked = false;
                }
                else
                {
                    isSingleClicked = true;
                }
            }
            else
            {
                isSingleClicked = true;
            }

            clickTime = DateTime.Now;
        }

        private void ImageStyle_RightButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);

            // Calls the style's default right-button handling explicitly, then stores the press
            // position for the release check.
            imageStyle.OnRightButtonDown();
            curPos = GetInteractor().GetEventPosition();
        }


        private void ImageStyle_RightButtonContextMenuEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            try
            {
                // vtkInteractorStyleImage is a subclass of vtkInteractorStyleTrackballCamera, so
                // the cast fits the installed style; any exception here, such as an unset curPos,
                // is swallowed by the empty catch.
                vtkInteractorStyleTrackballCamera styleCamera = (vtkInteractorStyleTrackballCamera)GetInteractor()
                    .GetInteractorStyle();
                styleCamera.OnRightButtonUp();

                int[] pos = GetInteractor().GetEventPosition();
                // A release within 5 pixels of the press counts as a click; press (100,200) and
                // release (103,198) shows the menu, release (110,200) does not.
                if (Math.Abs(pos[0] - curPos[0]) <= 5 && Math.Abs(pos[1] - curPos[1]) <= 5)
                {
                    // VTK counts y from the bottom and WinForms from the top, so y is flipped by
                    // the renderer height; with height 600, y 100 becomes 500.
                    formMenu.Show(menuTarget, new Point(pos[0], GetRenderer().GetSize()[1] - pos[1]));
                }

                curPos = GetInteractor().GetEventPosition();
            }
            catch (Exception)
            {
            }
        }

        private void ImageStyle_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            if (isDoubleClick)
            {
                // The flag is cleared after firing, so each double click raises DoubleClickAction
                // only once.
                DoubleClickAction?.Invoke(viewWindow);

                isDoubleClick = false;
            }
        }

        private void ImageStyle_MiddleButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);

            // After reporting focus, the press is passed on to the style's default middle-button
            // handling.
            imageStyle.OnMiddleButtonDown();
        }

        private void ImageStyle_MouseWheelForwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Wheel events only report which view has focus here.
            GetFocusRenderWindowAction?.Invoke(viewWindow);
        }

        private void ImageStyle_MouseWheelBackwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            GetFocusRenderWindowAction?.Invoke(viewWindow);
        }
        #endregion

    }

}
