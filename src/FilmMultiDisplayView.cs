/*
 * Lays out a grid of VTK renderers inside one render window, or inside each of several preview
 * windows, and shows slices of medical image volumes in those cells page by page. GetArrayPosition
 * turns a layout code and its counts into normalized viewports, and InitView or InitPreviewView
 * builds one ViewRendererItem per viewport. initShowImage then counts the slices of each volume
 * and asks ShowFilmImageModel to assign slices to pages and cell positions. ShowImage(PageIndex)
 * draws one page from that assignment. The interactor must be set first, because layout, rendering
 * and event hooks all go through the window it supplies.
 */
using Kitware.VTK;
using Melvevan.WS.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Melvevan.WS.Renderer
{
    public class FilmMultiDisplayView
    {
        /// <summary>
        /// Single volume whose slices fill the cells in ShowImage(), ShowMismatchImage and the
        /// non-scout form of ShowImage(beginIndex, imageCount).
        /// </summary>
        protected vtkImageData imageData;
        /// <summary>
        /// One volume per image for scout mode, where each cell shows slice 0 of its own volume.
        /// </summary>
        protected List<vtkImageData> vtkImageDataList;
        /// <summary>
        /// Volumes addressed by ShowFilmImage.VtkImageDataIndex; initShowImage reads each one's
        /// slice count to build the pages.
        /// </summary>
        private List<ImageData> imageDataList;

        private List<vtkInteractorStyleImage> styImageList;
        private List<vtkRenderWindow> renderWindowList;
        private List<vtkRenderWindowInteractor> windowInteractorList;

        /// <summary>
        /// Created in the constructor and attached to the single interactor by SetInteractor.
        /// </summary>
        private vtkInteractorStyleImage styImage;
        protected vtkRenderWindow renderWindow;
        protected vtkRenderWindowInteractor windowInteractor;
        /// <summary>
        /// One item per layout cell; in preview mode the cells of every preview window follow one
        /// another in window order.
        /// </summary>
        protected List<ViewRendererItem> renderList;

        //调整自动调整文本位置事件
        private vtkObject.vtkObjectEventHandler windowHandler;
        /// <summary>
        /// Kept apart from windowHandler so the main window and the preview windows are each
        /// subscribed once, independently.
        /// </summary>
        private vtkObject.vtkObjectEventHandler windowHandlerPreview;

        private int row = 1;
        private int col = 1;
        private int pageTotal;
        public bool IsFirstSetdefaultColors = true;

        /// <summary>
        /// Scale passed to every corner-text reset, both in ResetAllInfo and after window events.
        /// </summary>
        public int cornerFontSizeScale;
        /// <summary>
        /// Camera given to every renderer in ShowImage(PageIndex), so all cells pan and zoom
        /// together.
        /// </summary>
        private vtkCamera origVtkCamera;

        public double defaultWW;
        public double defaultWL;
        public vtkScalarsToColors defaultColors;

        public double[] originalCameraPosition;
        public double[] originalCameraFocalPoint;
        /// <summary>
        /// Page and position of every film image, rebuilt by initShowImage whenever the cell count
        /// changes.
        /// </summary>
        public List<ShowFilmImage> allFilmImageList;

        public FilmMultiDisplayView()
        {
            styImage = vtkInteractorStyleImage.New();
            renderList = new List<ViewRendererItem>();
        }

        /// <summary>
        /// Needs renderWindow from SetInteractor. Old items are cleared before the list is emptied,
        /// and every renderer is removed from the window, so the window ends up holding only the
        /// new grid. Paging is then recomputed for the new cell count.
        /// </summary>
        public void InitView(int e, int[] paramArray)
        {
            #region RemoveActor
            int renderListCount = renderList.Count();
            for (int i = 0; i < renderListCount; i++)
            {
                renderList.ElementAt(i).Clear();
            }
            #endregion
            renderList.Clear();
            renderWindow.GetRenderers().RemoveAllItems();
            List<double[]> results = GetArrayPosition(e, paramArray);
            for (int j = 0; j < results.Count; j++)
            {
                ViewRendererItem render = new ViewRendererItem();
                render.GetRenderer().SetViewport(results[j][0], results[j][1], results[j][2], results[j][3]);//0.3333 0.5,1,0.5
                this.renderWindow.AddRenderer(render.GetRenderer());
                renderList.Add(render);
            }

            initShowImage();
        }

        /// <summary>
        /// Every preview window gets the full layout, so renderList ends with windows × cells
        /// items. For example, 2 windows with a 2x2 layout give 8 items: indices 0–3 belong to the
        /// first window and 4–7 to the second. initShowImage pages against that total.
        /// </summary>
        public void InitPreviewView(int e, int[] paramArray)
        {
            #region RemoveActor
            int renderListCount = renderList.Count();
            for (int i = 0; i < renderListCount; i++)
            {
                renderList.ElementAt(i).Clear();
            }
            #endregion
            renderList.Clear();
            foreach (var renWin in renderWindowList)
            {
                renWin.GetRenderers().RemoveAllItems();
            }
            List<double[]> results = GetArrayPosition(e, paramArray);
            foreach (var renWin in renderWindowList)
            {
                for (int j = 0; j < results.Count; j++)
                {
                    ViewRendererItem view = new ViewRendererItem();
                    view.GetRenderer().SetViewport(results[j][0], results[j][1], results[j][2], results[j][3]);//0.3333 0.5,1,0.5
                    renWin.AddRenderer(view.GetRenderer());
                    renderList.Add(view);
                }
            }
            initShowImage();
        }

        /// <summary>
        /// Re-attaches the current items to the window without touching their viewports, for
        /// example after SetViewNumber has added items.
        /// </summary>
        public void InitView()
        {
            renderWindow.GetRenderers().RemoveAllItems();
            int count = renderList.Count();
            for (int i = 0; i < count; i++)
            {
                this.renderWindow.AddRenderer(renderList.ElementAt(i).GetRenderer());
            }
        }

        /// <summary>
        /// Returns early when no volumes are set, which leaves allFilmImageList and pageTotal as
        /// they were. Otherwise it builds one ShowImageData per volume, carrying its list index and
        /// slice count, and replaces allFilmImageList with the model's result for the current cell
        /// count.
        /// </summary>
        public void initShowImage()
        {
            if (imageDataList == null)
                return;
            List<ShowImageData> showImageDataList = new List<ShowImageData>();
            for (int i = 0; i < imageDataList.Count; i++)
            {
                ShowImageData showImageData = new ShowImageData();
                showImageData.Index = i;
                // A volume without image info counts as a single image; otherwise its count is the
                // z dimension from GetImageCount.
                if (imageDataList[i].GetImageInfor() == null)
                {
                    showImageData.ImageCount = 1;
                }
                else
                {
                    showImageData.ImageCount = this.GetImageCount(imageDataList[i].GetImage());
                }
                showImageDataList.Add(showImageData);
            }
            ShowFilmImageModel model = new ShowFilmImageModel();
            allFilmImageList = model.InitShowFilmImageList(renderList.Count(), showImageDataList, allFilmImageList);
            pageTotal = model.pageTotal;
        }

        #region 胶片视图布局计算

        /// <summary>
        /// Returns one {xmin, ymin, xmax, ymax} viewport per cell in normalized window coordinates,
        /// with cells ordered from the top. e 0 takes {rows, cols}, e 1 takes a cell count per row,
        /// and e 2 takes a cell count per column. Any other e yields an empty list, so InitView
        /// creates no renderers. A zero count yields no cells for its entry.
        /// </summary>
        public static List<double[]> GetArrayPosition(int e, int[] paramArray)
        {
            int row = 0;
            int col = 0;
            int cellCount = 0;
            List<double[]> pArray = new List<double[]>();
            if (e == 0)
            {
                row = paramArray[0];
                col = paramArray[1];
                cellCount = row * col;
                // Rounding to 4 places means that with 3 columns the width is 0.3333, so the last
                // column ends at 0.9999 rather than 1.
                double width = Math.Round(1 / Convert.ToDouble(col), 4);
                double height = Math.Round(1 / Convert.ToDouble(row), 4);
                int colIndex = 0;
                int rowIndex = 0;

                // Cells are numbered row-major from the top left. With rows 2, cols 3 and i 4:
                // colIndex 1, rowIndex 1, which gives viewport (0.3333, 0, 0.6666, 0.5), the
                // middle cell of the bottom row.
                for (int i = 0; i < cellCount; i++)
                {
                    double[] pResult = new double[4];
                    colIndex = i % col;
                    rowIndex = i / col;
                    //x1
                    pResult[0] = colIndex * width;
                    //y1
                    pResult[1] = 1 - rowIndex * height - height;
                    //x2
                    pResult[2] = colIndex * width + width;
                    //y2
                    pResult[3] = 1 - rowIndex * height;
                    pArray.Add(pResult);
                }
            }
            else if (e == 1)
            {
                // In this branch "height" is the height of one row (1 / number of rows) and
                // "width" is the width of one cell in that row, so x uses width and y uses
                // height.
                row = paramArray.Length;
                double height = Math.Round(1 / Convert.ToDouble(row), 4);
                int colIndex = 0;
                int rowIndex = 0;
                // Example: {1, 2} gives height 0.5. Row 0 has one cell (0, 0.5, 1, 1), and row 1
                // has two cells, (0, 0, 0.5, 0.5) and (0.5, 0, 1, 0.5).
                for (int i = 0; i < row; i++)
                {
                    col = paramArray[i];
                    double width = Math.Round(1 / Convert.ToDouble(col), 4);
                    for (int j = 0; j < col; j++)
                    {
                        double[] pResult = new double[4];
                        colIndex = j;
                        rowIndex = i;
                        //x1
                        pResult[0] = colIndex * width;
                        //y1
                        pResult[1] = 1 - rowIndex * height - height;
                        //x2
                        pResult[2] = colIndex * width + width;
                        //y2
                        pResult[3] = 1 - rowIndex * height;
                        pArray.Add(pResult);
                    }
                }
            }
            else if (e == 2)
            {
                // Columns run left to right and their cells run top to bottom. Example: {2, 1}
                // gives width 0.5. Column 0 holds (0, 0.5, 0.5, 1) and (0, 0, 0.5, 0.5), and
                // column 1 holds (0.5, 0, 1, 1).
                col = paramArray.Length;
                double width = Math.Round(1 / Convert.ToDouble(col), 4);
                int colIndex = 0;
                int rowIndex = 0;
                for (int i = 0; i < col; i++)
                {
                    row = paramArray[i];
                    double height = Math.Round(1 / Convert.ToDouble(row), 4);
                    for (int j = 0; j < row; j++)
                    {
                        double[] pResult = new double[4];
                        colIndex = i;
                        rowIndex = j;
                        //x1
                        pResult[0] = colIndex * width;
                        //y1
                        pResult[1] = 1 - rowIndex * height - height;
                        //x2
                        pResult[2] = colIndex * width + width;
                        //y2
                        pResult[3] = 1 - rowIndex * height;
                        pArray.Add(pResult);
                    }
                }
            }
            return pArray;
        }
        #endregion

        public void SetImageData(vtkImageData img)
        {
            imageData = img;
        }

        public void SetvtkImageDataList(List<vtkImageData> imgList)
        {
            this.vtkImageDataList = imgList;
        }

        public void SetImageDataList(List<ImageData> imgList)
        {
            imageDataList = imgList;
        }

        public List<ImageData> GetImageDataList()
        {
            return imageDataList;
        }

        /// <summary>
        /// Must run before InitView, the ShowImage methods and AutoAdjustTextPosition, since they
        /// use the render window taken from this interactor.
        /// </summary>
        public void SetInteractor(vtkRenderWindowInteractor itr)
        {
            this.windowInteractor = itr;
            this.windowInteractor.SetInteractorStyle(styImage);
            this.renderWindow = this.windowInteractor.GetRenderWindow();
        }

        #region 预览视图交互器
        /// <summary>
        /// renderWindowList stored here is what InitPreviewView lays out and what
        /// AutoAdjustTextPosition subscribes to.
        /// </summary>
        public void SetInteractor(List<vtkRenderWindowInteractor> itr, List<vtkInteractorStyleImage> styleList, List<vtkRenderWindow> renWinList)
        {
            this.windowInteractorList = itr;
            this.styImageList = styleList;
            this.renderWindowList = renWinList;
        }
        #endregion

        /// <summary>
        /// Grows or shrinks renderList to m items without touching the render window.
        /// </summary>
        public void SetViewNumber(int m)
        {
            int count = this.renderList.Count();
            if (m < count)
            {
                // Removes from the end so lower indices stay valid; a negative m removes every
                // item because of the i >= 0 bound.
                for (int i = count - 1; i >= m && i >= 0; i--)
                {
                    this.renderList.ElementAt(i).Clear();
                    this.renderList.RemoveAt(i);
                }
            }
            if (m > count)
            {
                for (int i = count; i < m; i++)
                {
                    // New items get no viewport and are not in the window until SetViewPort and
                    // InitView() are called.
                    ViewRendererItem render = new ViewRendererItem();
                    this.renderList.Add(render);
                }
            }
        }

        /// <summary>
        /// m indexes renderList, and the four values are xmin, ymin, xmax, ymax as produced by
        /// GetArrayPosition.
        /// </summary>
        public void SetViewPort(int m, double p1, double p2, double p3, double p4)
        {
            this.renderList.ElementAt(m).GetRenderer().SetViewport(p1, p2, p3, p4);
        }

        /// <summary>
        /// Cell i shows slice i of imageData with its border on, then the window is redrawn once.
        /// </summary>
        public void ShowImage()
        {
            int count = this.renderList.Count;
            for (int i = 0; i < count; i++)
            {
                this.renderList.ElementAt(i).SetImageData(this.imageData);
                this.renderList.ElementAt(i).SetSliceNumber(i);

                this.renderList.ElementAt(i).BorderOn();
                this.renderList.ElementAt(i).ShowImage();
            }
            this.windowInteractor.Render();
        }

        /// <summary>
        /// Adds a reslice actor straight to each renderer, bypassing ViewRendererItem, and shows
        /// slice i of imageData along axis 2 in cell i.
        /// </summary>
        public void ShowMismatchImage()
        {
            int count = this.renderList.Count;
            for (int i = 0; i < count; i++)
            {
                vtkRenderer ren = this.renderList.ElementAt(i).GetRenderer();
                ImageDataReslice imageReslice = new ImageDataReslice();
                vtkImageActor imageActor = vtkImageActor.New();
                imageReslice.SetImageData(imageData);
                imageReslice.SetResliceAxes(2);
                imageReslice.Initialize();
                imageReslice.Update();
                // The extent is taken after the first Update but before the slice number is set,
                // and the actor keeps it as its display extent.
                int[] imgExtent = imageReslice.GetOutput().GetExtent();
                imageReslice.GetOutput().SetOrigin(0, 0, 0);
                imageActor.SetDisplayExtent(imgExtent[0], imgExtent[1], imgExtent[2], imgExtent[3], imgExtent[4], imgExtent[5]);
                imageActor.SetInputData(imageReslice.GetOutput());
                imageReslice.SetSliceNumber(i);
                imageReslice.Update();

                // The actor is rotated 180 degrees about z; the camera is then reset to fit it and
                // zoomed by 2.
                imageActor.RotateZ(180);
                ren.AddActor(imageActor);
                ren.ResetCamera();
                ren.GetActiveCamera().Zoom(2);
            }
            this.windowInteractor.Render();
        }

        /// <summary>
        /// Each cell is cleared with its border kept and bound to the shared camera before the page
        /// is drawn. PositionIndex must be below renderList.Count, and VtkImageDataIndex must be
        /// below the count of imageDataList.
        /// </summary>
        public List<ShowFilmImage> ShowImage(int PageIndex)
        {
            for (int i = 0; i < renderList.Count; i++)
            {
                this.renderList.ElementAt(i).ClearWithoutBorder();
                //is synchronized perspective
                this.renderList.ElementAt(i).GetRenderer().SetActiveCamera(origVtkCamera);
            }
            // Only non-deleted entries of the requested page are drawn; cells with no entry stay
            // cleared.
            List<ShowFilmImage> filmImageList = allFilmImageList.Where(t => t.PageIndex == PageIndex && !t.isDeleted).ToList();
            foreach (var item in filmImageList)
            {
                if (!item.isDeleted)
                {
                    this.renderList.ElementAt(item.PositionIndex).SetImageData(imageDataList[item.VtkImageDataIndex].GetImage());
                    this.renderList.ElementAt(item.PositionIndex).SetSliceNumber(item.SliceIndex);
                    this.renderList.ElementAt(item.PositionIndex).ShowImage();
                }
            }
            // Returns the whole list for every page, not just the entries drawn.
            return allFilmImageList;
        }

        public void SetOrigVtkCamera(vtkCamera camera)
        {
            origVtkCamera = camera;
        }
        /// <summary>
        /// 显示图像
        /// </summary>
        /// <param name="beginIndex">从第beginIndex张显示图像，第beginIndex张作为起始位置</param>
        /// <param name="isScout"></param>
        public void ShowImage(int beginIndex, int imageCount, bool isScout = false)
        {
            // Cell i shows image beginIndex + i while that is below imageCount. For example, 4
            // cells with beginIndex 8 and imageCount 10 show images 8 and 9 in cells 0 and 1, and
            // clear cells 2 and 3.
            for (int i = 0; i < this.renderList.Count; i++)
            {
                if ((i + beginIndex) < imageCount)
                {
                    if (isScout)
                    {
                        // In scout mode each image is its own volume in vtkImageDataList, so slice
                        // 0 is always shown.
                        this.renderList.ElementAt(i).SetImageData(this.vtkImageDataList[i + beginIndex]);
                        this.renderList.ElementAt(i).SetSliceNumber(0);
                        this.renderList.ElementAt(i).ShowImage();
                    }
                    else
                    {
                        this.renderList.ElementAt(i).SetImageData(this.imageData);
                        this.renderList.ElementAt(i).SetSliceNumber(i + beginIndex);
                        this.renderList.ElementAt(i).ShowImage();
                    }
                }
                else
                {
                    // Cells past the last image are emptied but keep their border.
                    this.renderList.ElementAt(i).ClearWithoutBorder();
                }
            }
            this.windowInteractor.Render();
        }

        /// <summary>
        /// Returns without drawing if either mask volume is missing. Otherwise each cell gets two
        /// mask actors, one per volume, at the slice matching its index along axis 2.
        /// </summary>
        public void AddMaskData(Color chemicAreaColor, vtkImageData chemicAreaData, Color coreInfarctAreaColor, vtkImageData coreInfarctAreaData)
        {
            if (chemicAreaData == null || coreInfarctAreaData == null)
            {
                return;
            }

            // Expects at least 30 items in renderList; ElementAt throws an
            // ArgumentOutOfRangeException if there are fewer.
            for (int i = 0; i < 30; i++)
            {
                vtkRenderer ren = this.renderList.ElementAt(i).GetRenderer();

                MaskActor rghActor = new MaskActor("");
                rghActor.SetImageData(chemicAreaData);
                rghActor.RotateZ();
                // Byte channels are scaled to 0–1, so R 255 gives 1.0 and R 128 gives about 0.502;
                // opacity is fixed at 1.
                rghActor.SetColor(chemicAreaColor.R / 255.0, chemicAreaColor.G / 255.0, chemicAreaColor.B / 255.0, 1);
                rghActor.SetResliceAxes(2);
                rghActor.InitActor();
                rghActor.GetMaskReslice().SetSliceNumber(i);
                rghActor.GetMaskReslice().Update();
                ren.AddActor(rghActor.GetImageActor());

                MaskActor grayActor = new MaskActor("");
                grayActor.SetImageData(coreInfarctAreaData);
                grayActor.RotateZ();
                grayActor.SetColor(coreInfarctAreaColor.R / 255.0, coreInfarctAreaColor.G / 255.0, coreInfarctAreaColor.B / 255.0, 1);
                grayActor.SetResliceAxes(2);
                grayActor.InitActor();
                grayActor.GetMaskReslice().SetSliceNumber(i);
                grayActor.GetMaskReslice().Update();
                ren.AddActor(grayActor.GetImageActor());

                // The camera is reset to the actors now in the cell, then zoomed by 2.
                ren.ResetCamera();
                ren.GetActiveCamera().Zoom(2);
            }
            this.windowInteractor.Render();
        }

        /// <summary>
        /// Redraws the window through the interactor without changing any cell.
        /// </summary>
        public void Update()
        {
            this.windowInteractor.Render();
        }

        /// <summary>
        /// Clears every item and drops imageData. The renderers stay in the render window until
        /// InitView removes them.
        /// </summary>
        public void Clear()
        {
            int count = this.renderList.Count();
            for (int i = 0; i < count; i++)
            {
                this.renderList.ElementAt(i).Clear();
            }
            imageData = null;
            renderList.Clear();
        }

        public List<ViewRendererItem> GetRenderList()
        {
            return this.renderList;
        }

        public vtkRenderWindowInteractor GetWindowInteractor()
        {
            return this.windowInteractor;
        }
        /// <summary>
        /// 调整文本坐标
        /// </summary>
        public void AutoAdjustTextPosition()
        {
            // The null checks keep the handler from being subscribed twice on repeated calls.
            // Preview windows are hooked only if the list is set, and windows added to it later
            // are not hooked.
            if (windowHandler == null)
            {
                windowHandler = new vtkObject.vtkObjectEventHandler(RenderWindow_AnyEventHandler);
                renderWindow.AnyEvt += windowHandler;
            }
            if (windowHandlerPreview == null && renderWindowList != null)
            {
                windowHandlerPreview = new vtkObject.vtkObjectEventHandler(RenderWindow_AnyEventHandler);
                foreach (var renWin in renderWindowList)
                {
                    renWin.AnyEvt += windowHandlerPreview;
                }
            }
        }
        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <returns></returns>
        public int GetPageCount()
        {
            // Holds the value from the last initShowImage that ran past its null check; it stays 0
            // until then.
            return pageTotal;
        }
        /// <summary>
        /// 重设所有文本信息
        /// </summary>
        public void ResetAllInfo()
        {
            // Re-places the corner text, border and scale of every cell using cornerFontSizeScale,
            // the same steps the window event handler runs.
            for (int i = 0; i < renderList.Count; i++)
            {
                this.renderList.ElementAt(i).ResetOriTextPosAndFontSize(this.cornerFontSizeScale);
                this.renderList.ElementAt(i).ResetInforTextPosAndFontSize(this.cornerFontSizeScale);
                this.renderList.ElementAt(i).ResetBorder();
                this.renderList.ElementAt(i).ResetPixelPos();
            }
        }
        /// <summary>
        /// 变焦
        /// </summary>
        /// <param name="index"></param>
        public void Zoom(double index)
        {
            // Distinct applies the zoom once per camera. For example, 4 cells sharing
            // origVtkCamera with Zoom(2) get a 2x zoom, not 16x.
            foreach (vtkCamera camera in this.renderList.Select(t => t.GetRenderer().GetActiveCamera()).Distinct())
            {
                camera.Zoom(index);
            }
            this.windowInteractor.Render();
        }

        public void Roll(double index)
        {
            // As in Zoom, a camera shared by several cells is rolled once.
            foreach (vtkCamera camera in this.renderList.Select(t => t.GetRenderer().GetActiveCamera()).Distinct())
            {
                camera.Roll(index);
            }
            this.windowInteractor.Render();
        }

        /// <summary>
        /// Applies the same window width and level to every cell, then skips rendering if no
        /// interactor has been set.
        /// </summary>
        public void SetWWWL(double ww, double wl)
        {
            for (int i = 0; i < this.renderList.Count; i++)
            {
                this.renderList.ElementAt(i).SetWWWL(ww, wl);
                this.renderList.ElementAt(i).SetInforText(1, "W/L: " + this.renderList.ElementAt(i).GetWW() + " " + this.renderList.ElementAt(i).GetWL());
            }
            this.windowInteractor?.Render();
        }

        private int GetImageCount(vtkImageData imageData)
        {
            // The z dimension is the number of slices in the volume.
            int[] dim = imageData.GetDimensions();

            return dim[2];
        }

        private void RenderWindow_AnyEventHandler(vtkObject sender, vtkObjectEventArgs e)
        {
            // For this event id, each cell's corner text, border and scale are re-laid out using
            // cornerFontSizeScale.
            if (e.EventId == 99)//UPDATE SIZE事件
            {
                for (int i = 0; i < renderList.Count; i++)
                {
                    //重置左上角文本
                    this.renderList.ElementAt(i).ResetOriTextPosAndFontSize(this.cornerFontSizeScale);
                    //重置左下角文本
                    this.renderList.ElementAt(i).ResetInforTextPosAndFontSize(this.cornerFontSizeScale);
                    //重置中心线
                    this.renderList.ElementAt(i).ResetBorder();
                    //重置标尺
                    this.renderList.ElementAt(i).ResetPixelPos();
                }
            }
        }

    }
}
