/*
 * Arranges a grid of VTK renderers inside one render window and fills each viewport with an image
 * slice, overlaying two colored mask volumes when asked. It also applies zoom, roll and
 * window/level across all viewports and turns left-button presses into double-click callbacks.
 * SetInteractor must run first, because it supplies the render window that the InitView overloads,
 * UpdataImage and AutoAdjustTextPosition use. InitView(e, paramArray) builds one ViewRendererItem
 * per viewport cell from GetArrayPosition and then calls initShowImage to split the film images
 * into pages. ShowImage(PageIndex) then draws one page. The list of renderer items and the current
 * volume are shared state that nearly every method reads.
 */
using Kitware.VTK;
using Melvevan.WS.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// Keeps renderList in the same order as the renderers added to the render window, so index i
    /// means the same viewport in both collections.
    /// </summary>
    public class MultiDisplayView2D
    {
        private vtkImageData imageData;
        /// <summary>
        /// Per-viewport volumes for scout mode; ShowImage(beginIndex, imageCount, true) indexes
        /// this list directly.
        /// </summary>
        private List<vtkImageData> vtkImageDataList;
        /// <summary>
        /// Source volumes for film paging; ShowFilmImage.VtkImageDataIndex indexes into this list.
        /// </summary>
        private List<ImageData> imageDataList;
        private vtkInteractorStyleImage styImage;
        private vtkRenderWindow renderWindow;
        private vtkRenderWindowInteractor windowInteractor;
        /// <summary>
        /// One item per viewport; its count is the number of cells on a page.
        /// </summary>
        private List<ViewRendererItem> renderList;
        /// <summary>
        /// Non-null once AutoAdjustTextPosition has subscribed, which keeps the resize handler from
        /// being attached twice.
        /// </summary>
        private vtkObject.vtkObjectEventHandler windowHandler;
        /// <summary>
        /// Copied from ShowFilmImageModel in initShowImage and returned by GetPageCount.
        /// </summary>
        private int pageTotal;
        /// <summary>
        /// Camera assigned to every renderer in ShowImage(PageIndex), so after that call all
        /// viewports pan, zoom and roll together.
        /// </summary>
        private vtkCamera origVtkCamera;

        private int row = 1;
        private int col = 1;

        /// <summary>
        /// Double-click state: isSingleClicked marks a first press that is waiting for a second
        /// one, clickTime is the time of the last press, and isDoubleClick is raised on the press
        /// and consumed on the following release.
        /// </summary>
        private bool isSingleClicked;
        private DateTime clickTime;
        private bool isDoubleClick;

        public double defaultWW;
        public double defaultWL;
        public vtkScalarsToColors defaultColors;
        public bool IsFirstSetdefaultColors = true;
        public Action<vtkObject> DoubleClickAction { get; set; }
        public double[] originalCameraPosition;
        public double[] originalCameraFocalPoint;
        public List<ShowFilmImage> allFilmImageList; //当前胶片图像信息

        /// <summary>
        /// One interactor style is created here and shared with whatever interactor SetInteractor
        /// later receives, so the click handlers work no matter when the interactor is set.
        /// </summary>
        public MultiDisplayView2D()
        {
            styImage = vtkInteractorStyleImage.New();
            renderList = new List<ViewRendererItem>();
            styImage.LeftButtonPressEvt += ImageStyle_LeftButtonPressEvt;
            styImage.LeftButtonReleaseEvt += ImageStyle_LeftButtonReleaseEvt;
        }

        /// <summary>
        /// 初始化显示view窗口
        /// </summary>
        public void InitView(int e, int[] paramArray)
        {
            // Existing items are cleared and dropped before the renderWindow check, so a call made
            // before SetInteractor still empties the layout and then returns without building a
            // new one.
            int count = renderList.Count();
            for (int n = 0; n < count; n++)
            {
                renderList.ElementAt(n).Clear();
            }
            renderList.Clear();

            if (renderWindow == null)
                return;
            // Old renderers are removed from the window so that only the new cells are drawn. Each
            // new item's renderer is added in the same order as renderList, which UpdataImage
            // relies on when it fetches renderers by index.
            renderWindow.GetRenderers().RemoveAllItems();
            List<double[]> posArray = GetArrayPosition(e, paramArray);
            for (int i = 0; i < posArray.Count; i++)
            {
                ViewRendererItem tempView = new ViewRendererItem();
                tempView.GetRenderer().SetViewport(posArray[i][0], posArray[i][1], posArray[i][2], posArray[i][3]);
                renderWindow.AddRenderer(tempView.GetRenderer());
                renderList.Add(tempView);
            }
            // Page counts depend on renderList.Count, so the film pages are recomputed whenever
            // the cell layout changes.
            initShowImage();
        }

        /// <summary>
        /// 初始化显示view窗口
        /// </summary>
        public void InitView()
        {
            renderWindow.GetRenderers().RemoveAllItems();
            int count = renderList.Count();
            for (int i = 0; i < count; i++)
            {
                renderWindow.AddRenderer(renderList.ElementAt(i).GetRenderer());
            }
        }

        /// <summary>
        /// 实际排版（存在模态窗口）
        /// </summary>
        /// <param name="renderList"></param>
        public void InitView(List<ViewRendererItem> renderList)
        {
            // The parameter shadows the field, so the window shows the given items while the
            // renderList field is left unchanged.
            renderWindow.GetRenderers().RemoveAllItems();
            int count = renderList.Count();
            for (int i = 0; i < count; i++)
            {
                renderWindow.AddRenderer(renderList.ElementAt(i).GetRenderer());
            }
        }

        public void initShowImage()
        {
            // When no source volumes have been set, allFilmImageList and pageTotal keep their
            // earlier values.
            if (imageDataList == null)
            {
                return;
            }
            List<ShowImageData> showImageDataList = new List<ShowImageData>();
            for (int i = 0; i < imageDataList.Count; i++)
            {
                ShowImageData showImgaeData = new ShowImageData();
                showImgaeData.Index = i;
                // ImageCount is the slice count along z of each source volume.
                showImgaeData.ImageCount = GetImageCount(imageDataList[i].GetImage());
                showImageDataList.Add(showImgaeData);
            }
            ShowFilmImageModel model = new ShowFilmImageModel();
            // The model receives the cells per page, the slice count of every volume and the
            // previous film list, and it returns the new list.
            allFilmImageList = model.InitShowFilmImageList(renderList.Count(), showImageDataList, allFilmImageList);
            pageTotal = model.pageTotal;
        }

        /// <summary>
        /// Returns viewport rectangles as {xmin, ymin, xmax, ymax} in normalized window
        /// coordinates, ordered row by row from the top. Mode e 0 builds a uniform grid from
        /// paramArray {rows, cols}. Mode 1 treats each entry as the column count of one row, and
        /// mode 2 treats each entry as the row count of one column. Any other mode returns an empty
        /// list.
        /// </summary>
        public static List<double[]> GetArrayPosition(int e, int[] paramArray)
        {
            int row = 0;
            int col = 0;
            int cellCount = 0;
            List<double[]> posArray = new List<double[]>();
            if (e == 0)
            {
                row = paramArray[0];
                col = paramArray[1];
                // Example for {2, 3}: width is Math.Round(1/3, 4) = 0.3333 and height is 0.5. Cell
                // i = 4 gives colIndex 1 and rowIndex 1, so its rect is {0.3333, 0, 0.6666, 0.5}.
                // Because of the rounding, the right edge of the last column is 0.9999, not 1.
                cellCount = row * col;

                double width = Math.Round(1 / Convert.ToDouble(col), 4);
                double height = Math.Round(1 / Convert.ToDouble(row), 4);

                int colIndex = 0;
                int rowIndex = 0;
                for (int i = 0; i < cellCount; i++)
                {
                    double[] postemp = new double[4];

                    colIndex = i % col;
                    rowIndex = i / col;
                    postemp[0] = colIndex * width;
                    // Rows are counted from the top, so y is measured down from 1. Row 0 spans 1 -
                    // height up to 1.
                    postemp[1] = 1 - rowIndex * height - height;
                    postemp[2] = colIndex * width + width;
                    postemp[3] = 1 - rowIndex * height;

                    posArray.Add(postemp);
                }
            }
            else if (e == 1)
            {
                // Example for {1, 2}: height is 0.5. Row 0 holds one cell {0, 0.5, 1, 1}, and row
                // 1 holds {0, 0, 0.5, 0.5} and {0.5, 0, 1, 0.5}. An entry of 0 adds no cells for
                // that row, and the row's space stays empty.
                row = paramArray.Length;
                double height = Math.Round(1 / Convert.ToDouble(row), 4);
                int colIndex = 0;
                int rowIndex = 0;
                for (int i = 0; i < row; i++)
                {
                    col = paramArray[i];
                    double width = Math.Round(1 / Convert.ToDouble(col), 4);
                    for (int j = 0; j < col; j++)
                    {
                        double[] postemp = new double[4];

                        colIndex = j;
                        rowIndex = i;
                        postemp[0] = colIndex * width;
                        postemp[1] = 1 - rowIndex * height - height;
                        postemp[2] = colIndex * width + width;
                        postemp[3] = 1 - rowIndex * height;

                        posArray.Add(postemp);
                    }
                }

            }
            else if (e == 2)
            {
                // The transpose of mode 1: each column has its own row count. {2, 1} gives a left
                // column split into two cells of height 0.5 and one full-height right cell.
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
                        double[] postemp = new double[4];

                        colIndex = i;
                        rowIndex = j;
                        postemp[0] = colIndex * width;
                        postemp[1] = 1 - rowIndex * height - height;
                        postemp[2] = colIndex * width + width;
                        postemp[3] = 1 - rowIndex * height;

                        posArray.Add(postemp);
                    }
                }
            }
            return posArray;
        }

        /// <summary>
        /// 设置Imagedata数据(单图数据源)
        /// </summary>
        /// <param name="img"></param>
        public void SetImageData(vtkImageData img)
        {
            // Single volume used by ShowImage(), ShowMismatchImage, UpdataImage and the non-scout
            // path of ShowImage(beginIndex, ...); Clear resets it to null.
            imageData = img;
        }

        /// <summary>
        /// 设置Imagedata数据(多图数据源)
        /// </summary>
        /// <param name="imgList"></param>
        public void SetvtkImageDataList(List<vtkImageData> imgList)
        {
            vtkImageDataList = imgList;
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="imgList"></param>
        public void SetImageDataList(List<ImageData> imgList)
        {
            imageDataList = imgList;
        }

        /// <summary>
        /// 获取数据源
        /// </summary>
        /// <returns></returns>
        public List<ImageData> GetImageDataList()
        {
            return imageDataList;
        }

        /// <summary>
        /// 设置IwindowInteractor
        /// </summary>
        /// <param name="itr"></param>
        public void SetInteractor(vtkRenderWindowInteractor itr)
        {
            this.windowInteractor = itr;

            // The shared style brings the double-click handlers along to this interactor, and the
            // render window is taken from the interactor so that the viewport layout and the
            // Render calls target the same window.
            itr.SetInteractorStyle(styImage);
            renderWindow = itr.GetRenderWindow();
        }

        /// <summary>
        /// 设置显示个数
        /// </summary>
        /// <param name="m"></param>
        public void SetViewNumber(int m)
        {
            // Items are removed from the end, so the cells that remain keep their positions. A
            // negative m is clamped by Math.Max, which removes every item. New items are not put
            // into the render window here; InitView() attaches them.
            int count = renderList.Count();
            if (m < count)//减少
            {
                for (int i = count - 1; i >= Math.Max(m, 0); --i)
                {
                    renderList.ElementAt(i).Clear();
                    renderList.RemoveAt(i);
                }
            }
            if (m > count)//增加
            {
                for (int i = count; i < m; ++i)
                {
                    ViewRendererItem renderItem = new ViewRendererItem();
                    renderList.Add(renderItem);
                }
            }
        }

        /// <summary>
        /// 设置显示区域
        /// </summary>
        /// <param name="m"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="p4"></param>
        public void SetViewPort(int m, double p1, double p2, double p3, double p4)
        {
            // m indexes renderList, so it must be below the current item count.
            renderList.ElementAt(m).GetRenderer().SetViewport(p1, p2, p3, p4);
        }

        /// <summary> 张数排序显示图像
        /// show image
        /// </summary>
        public void ShowImage()
        {
            // Item i shows slice i of the single volume, so only the first renderList.Count slices
            // are visible, starting from slice 0.
            int count = renderList.Count();

            for (int i = 0; i < count; ++i)
            {
                renderList.ElementAt(i).SetImageData(imageData);
                renderList.ElementAt(i).SetSliceNumber(i);
                renderList.ElementAt(i).BorderOn();
                renderList.ElementAt(i).ShowImage_2D();
            }
            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// 通过ww和wl显示图像(减影)
        /// </summary>
        /// <param name="ww"></param>
        /// <param name="wl"></param>
        public void ShowMismatchImage(double ww, double wl)
        {
            int count = renderList.Count();
            for (int i = 0; i < count; ++i)
            {
                // Existing props are not removed, so each call adds another image actor on top of
                // what the renderer already holds.
                vtkRenderer render = renderList.ElementAt(i).GetRenderer();

                ImageDataReslice dataReslice = new ImageDataReslice();
                vtkImageActor imgActor = vtkImageActor.New();
                dataReslice.SetImageData(imageData);
                dataReslice.SetResliceAxes(2);
                dataReslice.Initialize();
                dataReslice.Update();
                // The display extent comes from the resliced output before the slice number is
                // set; the slice is chosen afterwards by SetSliceNumber(i) and the second Update.
                int[] ext = dataReslice.GetOutput().GetExtent();
                dataReslice.GetOutput().SetOrigin(0, 0, 0);

                imgActor.GetProperty().SetColorLevel(wl);
                imgActor.GetProperty().SetColorWindow(ww);
                imgActor.SetDisplayExtent(ext[0], ext[1], ext[2], ext[3], ext[4], ext[5]);
                imgActor.SetInputData(dataReslice.GetOutput());
                dataReslice.SetSliceNumber(i);
                dataReslice.Update();
                imgActor.RotateZ(180);//图像垂直翻转
                render.AddActor(imgActor);
                // ResetCamera fits the actor, and Zoom(2) then shows it at twice that size.
                render.ResetCamera();
                render.GetActiveCamera().Zoom(2);
            }

            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// 更新显示图像
        /// </summary>
        /// <param name="chemicAreaData"> 梗死区</param>
        /// <param name="coreInfarctAreaData">半暗带</param>
        /// <param name="nPageNum">页码</param>
        public void UpdataImage(Color chemicAreaColor, vtkImageData chemicAreaData, Color coreInfarctAreaColor, vtkImageData coreInfarctAreaData, int nPageNum)
        {
            if (imageData == null)
            {
                return;
            }
            int[] imgExtent = imageData.GetExtent();
            int count = renderList.Count();

            for (int i = 0; i < count; ++i)
            {
                // The renderer is fetched from the window's collection by index, not from
                // renderList, which relies on InitView having added them in the same order.
                vtkRenderer render = (vtkRenderer)renderWindow.GetRenderers().GetItemAsObject(i);
                // All props are cleared first, so repeated page changes replace the content
                // instead of stacking actors.
                render.RemoveAllViewProps();
                ImageDataReslice dataReslice = new ImageDataReslice();
                vtkImageActor imgActor = vtkImageActor.New();
                // A fixed window of 95 and level of 35 are used here instead of the SetWWWL
                // values.
                imgActor.GetProperty().SetColorLevel(35);
                imgActor.GetProperty().SetColorWindow(95);

                // Pages hold 30 slices. Slices start at (nPageNum-1)*30, so page 2 starts at slice
                // 30. A viewport whose slice lies past the last slice of the extent is left without
                // an image actor and without masks.
                if (i + (nPageNum - 1) * 30 > imgExtent[5]) // 序列沒有到某個位置不顯示，不讓排序改變最後一張空白黑圖
                {
                    imgActor = null;
                }
                else
                {
                    dataReslice.SetImageData(imageData);
                    dataReslice.SetResliceAxes(2);
                    dataReslice.Initialize();
                    dataReslice.Update();
                    int[] ext = dataReslice.GetOutput().GetExtent();
                    dataReslice.GetOutput().SetOrigin(0, 0, 0);

                    imgActor.SetDisplayExtent(ext[0], ext[1], ext[2], ext[3], ext[4], ext[5]);
                    imgActor.SetInputData(dataReslice.GetOutput());
                    dataReslice.SetSliceNumber(i + (nPageNum - 1) * 30);
                    dataReslice.Update();
                    imgActor.RotateZ(180); //图像垂直翻转

                    //生成梗死区模型
                    MaskActor maskActor1 = new MaskActor("");
                    maskActor1.SetImageData(chemicAreaData);
                    maskActor1.RotateZ();
                    // Color bytes are scaled to 0..1 for VTK; R = 255 becomes 1.0 and R = 128
                    // becomes about 0.502.
                    maskActor1.SetColor(chemicAreaColor.R / 255.0, chemicAreaColor.G / 255.0, chemicAreaColor.B / 255.0, 1.0);
                    maskActor1.SetResliceAxes(2);
                    maskActor1.InitActor();
                    // The mask uses the same slice index as the image, so both overlays line up
                    // with the slice shown in this viewport.
                    maskActor1.GetMaskReslice().SetSliceNumber(i + (nPageNum - 1) * 30);
                    maskActor1.GetMaskReslice().Update();
                    render.AddActor(maskActor1.GetImageActor());

                    //生成半暗带模型
                    MaskActor maskActor2 = new MaskActor("");
                    maskActor2.SetImageData(coreInfarctAreaData);
                    maskActor2.RotateZ();
                    maskActor2.SetColor(coreInfarctAreaColor.R / 255.0, coreInfarctAreaColor.G / 255.0, coreInfarctAreaColor.B / 255.0, 1.0);
                    maskActor2.SetResliceAxes(2);
                    maskActor2.InitActor();
                    maskActor2.GetMaskReslice().SetSliceNumber(i + (nPageNum - 1) * 30);
                    maskActor2.GetMaskReslice().Update();
                    render.AddActor(maskActor2.GetImageActor());
                }

                render.AddActor(imgActor);
                // The border actor comes from the matching renderList item, so each cell keeps its
                // frame even when it has no slice.
                render.AddActor(GetRenderList()[i].GetBorderActor());
                render.ResetCamera();
                render.GetActiveCamera().Zoom(2); //放大图像
            }
            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// 显示图像
        /// </summary>
        /// <param name="PageIndex">页码</param>
        public List<ShowFilmImage> ShowImage(int PageIndex)
        {
            int count = renderList.Count();

            for (int i = 0; i < count; ++i)
            {
                // Every cell is emptied except for its border, so cells that receive no film image
                // on this page stay blank. All cells then share origVtkCamera.
                renderList.ElementAt(i).ClearWithoutBorder();
                renderList.ElementAt(i).GetRenderer().SetActiveCamera(this.origVtkCamera);
            }
            // Only the films of the requested page that are not deleted are drawn. PositionIndex
            // chooses the cell and must be below renderList.Count.
            var filmImageList = allFilmImageList.Where(t => t.PageIndex == PageIndex && !t.isDeleted).ToList();

            foreach (var fImg in filmImageList)
            {
                if (fImg.isDeleted)
                {
                    continue;
                }
                renderList.ElementAt(fImg.PositionIndex).SetImageData(imageDataList[fImg.VtkImageDataIndex].GetImage());
                renderList.ElementAt(fImg.PositionIndex).SetSliceNumber(fImg.SliceIndex);
                renderList.ElementAt(fImg.PositionIndex).ShowImage();
            }
            // The full film list is returned, covering every page and not only the one drawn.
            return this.allFilmImageList;
        }

        public void SetOrigVtkCamera(vtkCamera camera)
        {
            origVtkCamera = camera;
        }

        /// <summary>
        /// 显示图像
        /// </summary>
        /// <param name="beginIndex"></param>
        /// <param name="imageCount"></param>
        /// <param name="isScout"></param>
        public void ShowImage(int beginIndex, int imageCount, bool isScout = false)
        {
            int count = renderList.Count();

            for (int i = 0; i < count; ++i)
            {
                // Example with 9 cells, beginIndex 20 and imageCount 25: cells 0 to 4 show slices
                // 20 to 24, and cells 5 to 8 are cleared but keep their borders.
                if (i + beginIndex < imageCount)
                {
                    if (isScout)
                    {
                        // In scout mode each cell gets its own volume from vtkImageDataList and
                        // shows its slice 0; otherwise every cell reads slice i + beginIndex of
                        // the single volume.
                        renderList.ElementAt(i).SetImageData(vtkImageDataList[i + beginIndex]);
                        renderList.ElementAt(i).SetSliceNumber(0);
                        renderList.ElementAt(i).ShowImage_2D();
                    }
                    else
                    {
                        renderList.ElementAt(i).SetImageData(imageData);
                        renderList.ElementAt(i).SetSliceNumber(i + beginIndex);
                        renderList.ElementAt(i).ShowImage_2D();
                    }
                }
                else
                {
                    renderList.ElementAt(i).ClearWithoutBorder();
                }
            }

            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// 初始化图像区(带模态窗口)
        /// </summary>
        /// <param name="chemicAreaColor">梗死区颜色</param>
        /// <param name="chemicAreaData">梗死区</param>
        /// <param name="coreInfarctAreaColor">半暗带颜色</param>
        /// <param name="coreInfarctAreaData">半暗带</param>
        public void AddMaskData(Color chemicAreaColor, vtkImageData chemicAreaData, Color coreInfarctAreaColor, vtkImageData coreInfarctAreaData)
        {
            // Both masks are required; if either is null, nothing is added.
            if (chemicAreaData == null || coreInfarctAreaData == null)
            {
                return;
            }
            // Exactly 30 cells are filled with mask slices 0 to 29, so renderList must hold at
            // least 30 items. Existing props are kept, and the masks are added on top of them.
            int count = 30;//一次初始化图像区30个
            for (int i = 0; i < count; ++i)
            {
                vtkRenderer render = renderList.ElementAt(i).GetRenderer();

                //生成梗死区模型
                MaskActor maskActor1 = new MaskActor("");
                maskActor1.SetImageData(chemicAreaData);
                maskActor1.RotateZ();
                maskActor1.SetColor(chemicAreaColor.R / 255.0, chemicAreaColor.G / 255.0, chemicAreaColor.B / 255.0, 1.0);
                maskActor1.SetResliceAxes(2);
                maskActor1.InitActor();
                maskActor1.GetMaskReslice().SetSliceNumber(i);
                maskActor1.GetMaskReslice().Update();
                render.AddActor(maskActor1.GetImageActor());

                //生成半暗带模型
                MaskActor maskActor2 = new MaskActor("");
                maskActor2.SetImageData(coreInfarctAreaData);
                maskActor2.RotateZ();
                maskActor2.SetColor(coreInfarctAreaColor.R / 255.0, coreInfarctAreaColor.G / 255.0, coreInfarctAreaColor.B / 255.0, 1.0);
                maskActor2.SetResliceAxes(2);
                maskActor2.InitActor();
                maskActor2.GetMaskReslice().SetSliceNumber(i);
                maskActor2.GetMaskReslice().Update();
                render.AddActor(maskActor2.GetImageActor());

                render.ResetCamera();
                render.GetActiveCamera().Zoom(2);          //放大图像
            }
            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void Update()
        {
            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// 清空图像
        /// </summary>
        public void Clear()
        {
            int count = renderList.Count();

            for (int i = 0; i < count; ++i)
            {
                renderList.ElementAt(i).Clear();
            }
            // IsFirstSetdefaultColors is set back to true together with the cleared volume, so the
            // next data set counts as a first load.
            imageData = null;
            IsFirstSetdefaultColors = true;
            renderList.Clear();
        }

        /// <summary>
        /// 获取RenderList
        /// </summary>
        /// <returns></returns>
        public List<ViewRendererItem> GetRenderList()
        {
            return renderList;
        }

        /// <summary>
        /// 获取WindowInteractor
        /// </summary>
        /// <returns></returns>
        public vtkRenderWindowInteractor GetWindowInteractor()
        {
            return windowInteractor;
        }

        /// <summary>
        /// 自动调整文字位置
        /// </summary>
        public void AutoAdjustTextPosition()
        {
            // Requires SetInteractor to have set renderWindow. The handler is stored so that later
            // calls do not subscribe it again.
            if (windowHandler == null)
            {
                windowHandler = RenderWindow_AnyEventHandler;
                renderWindow.AnyEvt += windowHandler;
            }
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <returns></returns>
        public int GetPageCount()
        {
            return pageTotal;
        }

        /// <summary>
        /// Performs the same four position resets as the resize branch of
        /// RenderWindow_AnyEventHandler, but on demand.
        /// </summary>
        public void ResetAllInfo()
        {
            int count = renderList.Count();
            for (int i = 0; i < count; i++)
            {
                renderList.ElementAt(i).ResetInforTextPos();
                renderList.ElementAt(i).ResetOriTextPos();
                renderList.ElementAt(i).ResetBorder();
                renderList.ElementAt(i).ResetPixelPos();
            }
        }


        public void Zoom(double index)
        {
            // Each item also records the same factor through SetParallelScaleValue, separately
            // from the camera zoom.
            int count = renderList.Count();

            // Items may share one camera (ShowImage(PageIndex)); each camera zooms once.
            foreach (vtkCamera camera in renderList.Select(t => t.GetRenderer().GetActiveCamera()).Distinct())
            {
                camera.Zoom(index);
            }
            for (int i = 0; i < count; ++i)
            {
                renderList.ElementAt(i).SetParallelScaleValue(index);
            }

            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// Distinct cameras are rolled once each; after ShowImage(PageIndex) all cells share
        /// origVtkCamera, which then rotates only by index degrees and not once per cell.
        /// </summary>
        public void Roll(double index)
        {
            foreach (vtkCamera camera in renderList.Select(t => t.GetRenderer().GetActiveCamera()).Distinct())
            {
                camera.Roll(index);
            }
            if (windowInteractor != null)
                windowInteractor.Render();
        }
        public void SetWWWL(double ww, double wl)
        {
            int count = renderList.Count();
            for (int i = 0; i < count; ++i)
            {
                // The window/level is applied and also recorded on each item. The overlay text
                // then reads the values back from the item and shows them rounded to whole
                // numbers, so ww 95.6 appears as 96.
                renderList.ElementAt(i).SetWWWL(ww, wl);
                renderList.ElementAt(i).SetRecordWWWLValue(ww, wl);
                renderList.ElementAt(i).SetInforText(1, "W/L: " + renderList.ElementAt(i).GetWW().ToString("0.") + " " + renderList.ElementAt(i).GetWL().ToString("0."));
            }

            if (windowInteractor != null)
                windowInteractor.Render();
        }

        /// <summary>
        /// The slice count is the z dimension; dimensions {512, 512, 30} give 30.
        /// </summary>
        private int GetImageCount(vtkImageData imageData)
        {
            return imageData.GetDimensions()[2];
        }

        /// <summary>
        /// 模型单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageStyle_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // A second press within 180 ms of the previous one raises isDoubleClick and clears the
            // single flag, so a third quick press starts a new pair instead of counting as another
            // double click. Example: presses at 0, 120 and 220 ms give a double click at 120 ms,
            // and the press at 220 ms becomes a new first click. A slower press stays a single
            // click, and clickTime restarts from it.
            if (isSingleClicked)
            {
                var timeSpanMiniSecond = (DateTime.Now - clickTime).TotalMilliseconds;
                if (timeSpanMiniSecond < 180)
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

        private void ImageStyle_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // The callback fires on the release that follows the second press. The flag is cleared
            // afterwards, so each double click invokes DoubleClickAction once, with the interactor
            // style as the sender.
            if (isDoubleClick)
            {
                DoubleClickAction?.Invoke(sender);
                isDoubleClick = false;
            }
        }

        /// <summary>
        /// 窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RenderWindow_AnyEventHandler(vtkObject sender, vtkObjectEventArgs e)
        {
            // On this window event, every cell recomputes its text, border and pixel positions,
            // which are the same four resets that ResetAllInfo performs.
            if (e.EventId == 99)  //windowResize
            {
                int count = renderList.Count();

                for (int i = 0; i < count; i++)
                {
                    renderList.ElementAt(i).ResetInforTextPos();
                    renderList.ElementAt(i).ResetOriTextPos();
                    renderList.ElementAt(i).ResetBorder();
                    renderList.ElementAt(i).ResetPixelPos();
                }
            }
        }
    }
}
