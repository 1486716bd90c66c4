/*
 * Wraps one VTK renderer together with the image actor that shows one Z slice of a volume and the
 * 2D overlays drawn over it: corner info text, mid-edge orientation letters, a pixel-value
 * readout, a window border and a side ruler. The renderer and image actor are made in the
 * constructor, while each overlay is built lazily by its On method. Several setters dereference
 * their overlay without a null check, so the matching On call has to come first. Camera position,
 * window/level and an accumulated zoom factor are recorded in fields, so ShowImage_2D can replay
 * them after it resets the camera. Clear and ClearWithoutBorder each tear down a different subset
 * of this state.
 */
using System;
using Kitware.VTK;
using Melvevan.WS.Service;
using Kitware.mummy.Runtime;

namespace Melvevan.WS.Renderer
{
    //渲染器对应对象（一个renderer对应一个ViewRendererItem）
    //对象作用：自定义渲染器，以及其信息属性

    /// <summary>
    ///  渲染对象项
    /// </summary>
    public class ViewRendererItem
    {
        #region 类属性
        /// <summary>
        /// Made once in the constructor; every actor in this class is added to it, and GetRenderer
        /// hands it out.
        /// </summary>
        private vtkRenderer windowRenderer;  // vtk渲染器
        /// <summary>
        /// Built by InforTextOn; Clear empties it but keeps the object, while ClearWithoutBorder
        /// sets it to null.
        /// </summary>
        private ViewTextActor inforText;
        /// <summary>
        /// Holds the four orientation letters; built by OrientationTextOn and required by the
        /// setters that have no null check.
        /// </summary>
        private ViewTextActor oritationText;
        /// <summary>
        /// Text readout of the pixel coordinates and value; built by PixelPointOn and dropped by
        /// both clear methods.
        /// </summary>
        private vtkActor2D pixelActor;  // 平面显示数据
        /// <summary>
        /// Never replaced after the constructor; the clear methods only remove it from the
        /// renderer, so ShowImage and ShowImage_2D add it back when it is missing.
        /// </summary>
        private vtkImageActor imageActor;
        /// <summary>
        /// Null after Clear; ShowImage_2D returns early on null, but ShowImage, ResetCamera and
        /// GetImageSpacing read it without a check.
        /// </summary>
        private vtkImageData imageData;
        /// <summary>
        /// Z index re-applied by ShowImage, ShowImage_2D and ResetCamera; the clear methods leave
        /// it unchanged.
        /// </summary>
        private int sliceNumber;
        private vtkActor2D borderActor;
        /// <summary>
        /// Its isCheckd flag follows the isChecked setter, and SideRulerOn builds nothing while it
        /// is null.
        /// </summary>
        private ShowFilmImage showFilmImageItem;
        #endregion

        /// <summary>
        /// Only the renderer and image actor exist after construction; overlays stay null until
        /// their On methods run.
        /// </summary>
        public ViewRendererItem()
        {
            windowRenderer = vtkRenderer.New();  // 创建渲染器
            imageActor = vtkImageActor.New();
        }
        #region SetData
        /// <summary>
        /// Only stores the reference; nothing is drawn until ShowImage or ShowImage_2D feeds it to
        /// the actor.
        /// </summary>
        public void SetImageData(vtkImageData img)
        {
            imageData = img;
        }
        public void SetShowFilmImage(ShowFilmImage img)
        {
            showFilmImageItem = img;
        }
        public ShowFilmImage GetShowFilmImage()
        {
            return showFilmImageItem;
        }
        /// <summary>
        /// Writes the Z dimension of the actor's current mapper input to the console, then returns
        /// the stored field, which can differ from the actor input until a Show method has run.
        /// </summary>
        public vtkImageData GetVtkImageData()
        {
            Console.WriteLine(this.imageActor.GetMapper().GetInput()?.GetDimensions()[2]);
            return imageData;
        }
        /// <summary>
        /// A recorded camera is only replayed when its x component is nonzero, so an all-zero array
        /// means nothing is recorded.
        /// </summary>
        double[] cameraPosition = new double[3];//相机坐标
        double[] cameraFocalPoint = new double[3];//相机目标坐标
        /// <summary>
        /// Arrays are reference types, so the caller's arrays are kept rather than copied; the
        /// in-place zeroing in Clear therefore also writes into them.
        /// </summary>
        public void SetCameraInitPosition(double[] Position, double[] FocalPoint)
        {
            cameraPosition = Position;
            cameraFocalPoint = FocalPoint;
        }
        public double[] GetCameraPosition()
        {
            return cameraPosition;
        }
        public double[] GetCameraFocalPoint()
        {
            return cameraFocalPoint;
        }

        /// <summary>
        /// Zero means no value is recorded; ShowImage_2D re-applies the recorded window/level only
        /// when the width is nonzero.
        /// </summary>
        double currentWW = 0;//改变切片,关闭视图后，要保持之前的WW
        double currentWL = 0;
        /// <summary>
        /// Only records the values; the actor's window/level changes through SetWWWL.
        /// </summary>
        public void SetRecordWWWLValue(double ww, double wl)
        {
            currentWW = ww;
            currentWL = wl;
        }
        /// <summary>
        /// Accumulated zoom factor, where 1 means no zoom to replay.
        /// </summary>
        double currentParallelScale = 1;//缩放系数，与放大缩小有关，缩放就要*1.1或除以1.1
        public double GetRecordWW()
        {
            return currentWW;
        }
        public double GetRecordWL()
        {
            return currentWL;
        }
        /// <summary>
        /// Multiplies rather than assigns: two calls with 1.1 give 1.21, and a later call with
        /// 1/1.1 brings it back to about 1.1.
        /// </summary>
        public void SetParallelScaleValue(double scale)
        {
            //改变切片，关闭视图后，要保持之前的缩放值
            this.currentParallelScale *= scale;
        }
        public double GetParallelScaleValue()
        {
            return currentParallelScale;
        }
        /// <summary>
        /// Returns to the neutral value, so ShowImage_2D skips its Zoom call.
        /// </summary>
        public void ResetParallelScaleValue()
        {
            this.currentParallelScale = 1;
        }
        #endregion

        #region Show
        //切换切片时调用，这样关闭动画后调整图片时，不会出现异常，因为切换切片时，主界面的全局变量不会改变
        public void ShowImage()
        {
            // Both clear methods remove the actor but keep the object, so it is re-added here only
            // when missing, which avoids adding it twice. Unlike ShowImage_2D, this method replays
            // no recorded camera, zoom or window/level.
            if (windowRenderer.HasViewProp(imageActor) == 0)
            {
                windowRenderer.AddActor(imageActor);
            }

            imageActor.SetInputData(imageData);         // 转换到 vtkImageData 并赋值
            // The extent holds index ranges as xmin,xmax,ymin,ymax,zmin,zmax, and the bounds hold
            // the matching world coordinates. The full extent is set first, and SetZSlice then
            // narrows it to one slice.
            int[] range = (imageData.GetExtent());
            double[] size = (imageData.GetBounds());    // 获取图像的数据集大小范围
            imageActor.SetDisplayExtent(range[0], range[1], range[2], range[3], range[4], range[5]);  // 设置渲染的范围
            imageActor.SetZSlice(sliceNumber);  // 当前的数据切片号；切换操作直接在当前数据内显示
            imageActor.Update();                // 视图绘制更新
            // Fitting the camera to the bounds discards any earlier pan or zoom.
            windowRenderer.ResetCamera(size[0], size[1], size[2], size[3], size[4], size[5]);  // 重置摄像头
            // Under parallel projection, zoom acts on the parallel scale and not on the camera
            // distance, which is what the Zoom replay below relies on.
            windowRenderer.GetActiveCamera().SetParallelProjection(1);  // 设定平行投影
        }

        //转换为2DMPR切片时调用
        public void ShowImage_2D()
        {
            // Returns early when there is no data, for example after Clear.
            if (imageData == null)
                return;
            if (windowRenderer.HasViewProp(imageActor) == 0)
            {
                windowRenderer.AddActor(imageActor);
            }

            imageActor.SetInputData(imageData);         // 转换到 vtkImageData 并赋值
            int[] range = (imageData.GetExtent());
            double[] size = (imageData.GetBounds());    // 获取图像的数据集大小范围
            imageActor.SetDisplayExtent(range[0], range[1], range[2], range[3], range[4], range[5]);  // 设置渲染的范围
            imageActor.SetZSlice(sliceNumber);  // 当前的数据切片号；切换操作直接在当前数据内显示
            imageActor.Update();                // 视图绘制更新
            windowRenderer.ResetCamera(size[0], size[1], size[2], size[3], size[4], size[5]);  // 重置摄像头
            windowRenderer.GetActiveCamera().SetParallelProjection(1);  // 设定平行投影

            //恢复缩放
            if (cameraPosition[0] != 0)
            {
                // Reached only when the recorded x component is nonzero; a recorded camera whose x
                // is exactly 0 is treated as unset, and the reset camera stays.
                windowRenderer.GetActiveCamera().SetPosition(cameraPosition[0], cameraPosition[1], cameraPosition[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint(cameraFocalPoint[0], cameraFocalPoint[1], cameraFocalPoint[2]);

            }
            // Zoom divides the parallel scale by the factor: a reset scale of 100 with a recorded
            // factor of 1.21 becomes about 82.6.
            if (currentParallelScale != 1)
            {
                windowRenderer.GetActiveCamera().Zoom(currentParallelScale);
            }
            // SetWWWL also rewrites the window/level line of the info text.
            if (currentWW != 0)
            {
                SetWWWL(currentWW, currentWL);
            }
        }


        public vtkRenderer GetRenderer()
        {
            return windowRenderer;
        }

        /// <summary>
        /// Does nothing on a second call. It must run before SetInforTextVisible(n, b), which
        /// dereferences the text without a null check.
        /// </summary>
        public void InforTextOn()
        {
            if (inforText != null)
                return;
            inforText = new ViewTextActor();
            inforText.SetImageRenderer(windowRenderer);
            inforText.InitText();
            inforText.SetPosToCorner();
        }

        /// <summary>
        /// Built in cyan at mid-edge positions. It must run before SetOriText, SetOriTextVisible,
        /// SetOrientationTextVisible and SetALPRByRollAngle, which have no null check.
        /// </summary>
        public void OrientationTextOn()
        {
            if (oritationText != null)
                return;
            oritationText = new ViewTextActor();
            oritationText.SetImageRenderer(windowRenderer);
            oritationText.InitText();
            oritationText.SetColor(0, 1, 1);
            oritationText.SetPosToMid();
        }

        //设置颜色LUT
        public void SetLookupTable(vtkLookupTable lut)
        {
            // Goes through the image actor's property, so it affects only the slice image and not
            // the overlays.
            imageActor.GetProperty().SetLookupTable(lut);
        }
        #endregion

        #region 像素值
        public void PixelPointOn()
        {
            // Returns early once the readout exists, so repeated calls add no second actor.
            if (pixelActor != null)
                return;

            pixelActor = new vtkActor2D();

            // Starts with empty text; SetPixelText fills it in later.
            windowRenderer.AddActor(pixelActor);

            vtkTextMapper textMapper = vtkTextMapper.New();
            textMapper.SetInput("");
            vtkTextProperty textProperty = vtkTextProperty.New();
            textProperty.SetFontSize(15);
            textProperty.SetFontFamilyToTimes();
            textProperty.SetVerticalJustificationToTop();
            textProperty.SetJustificationToLeft();
            textMapper.SetTextProperty(textProperty);
            pixelActor.SetMapper(textMapper);
            // Excluded from picking, so picks in the view are not caught by the text.
            pixelActor.PickableOff();

            //根据当前窗口大小计算字体大小
            int[] winSize = windowRenderer.GetSize();
            int winWidth = winSize[0];
            int winHeight = winSize[1];

            // Provisional position that is replaced once the window-scaled offset is computed
            // below.
            pixelActor.SetPosition(10, winHeight / 2 - 2);
            //Pix:
            //x:nnn,y:nnn
            //nnnn.nnnn
            //font: 15  20%的比例

            double heightPro = 0.04736842105263158;  // 高
            double yyPro = 0.02631578947368421;  // y边
            double xPro = 0.039473684210526314;  // x

            // Sizes follow the shorter window side. For a 400-pixel side, the font is
            // floor(18.9)=18 and is capped to 15, while x is floor(15.8)=15. For a 200-pixel side,
            // the font is 9 and x is 7.
            int shortSide = winWidth < winHeight ? winWidth : winHeight;

            int fontSize = Convert.ToInt32(Math.Floor(shortSide * heightPro));
            int x = Convert.ToInt32(Math.Floor(shortSide * xPro));
            int y = Convert.ToInt32(Math.Floor(shortSide * yyPro));

            // The cap keeps the font at or below the 15 set on the text property above.
            if (fontSize > 15)
            {
                fontSize = 15;
            }
            if (x > 15)
            { x = 15; }

            // Vertically it sits just under mid-height, and top justification makes the text hang
            // downward from there.
            pixelActor?.SetPosition(x, winHeight / 2 - 2);
            ((vtkTextMapper)pixelActor?.GetMapper()).GetTextProperty().SetFontSize(fontSize);
        }

        /// <summary>
        /// Takes the VTK 0/1 visibility flag and does nothing when no readout exists.
        /// </summary>
        public void SetPixelVisible(int b)
        {
            pixelActor?.SetVisibility(b);
        }

        /// <summary>
        /// Runs the same size-based layout as PixelPointOn for the current window size, for use
        /// after a resize; it does nothing to the actor when none exists.
        /// </summary>
        public void ResetPixelPos()
        {
            int[] winSize = windowRenderer.GetSize();
            int winWidth = winSize[0];
            int winHeight = winSize[1];
            pixelActor?.SetPosition(10, winHeight / 2 - 2);

            //Pix:
            //x:nnn,y:nnn
            //nnnn.nnnn
            //font: 15  20%的比例

            double heightPro = 0.04736842105263158;  // 高
            double yyPro = 0.02631578947368421;  // y边
            double xPro = 0.039473684210526314;  // x

            int shortSide = winWidth < winHeight ? winWidth : winHeight;

            int fontSize = Convert.ToInt32(Math.Floor(shortSide * heightPro));
            int x = Convert.ToInt32(Math.Floor(shortSide * xPro));
            int y = Convert.ToInt32(Math.Floor(shortSide * yyPro));

            if (fontSize > 15)
            {
                fontSize = 15;
            }
            if (x > 15)
            { x = 15; }

            pixelActor?.SetPosition(x, winHeight / 2 - 2);
            ((vtkTextMapper)pixelActor?.GetMapper())?.GetTextProperty().SetFontSize(fontSize);
        }

        /// <summary>
        /// Two lines of text: for (12, 34, 1024.5) it writes "X/Y", CRLF, "12/34: 1024.5". The
        /// value is formatted with the current culture.
        /// </summary>
        public void SetPixelText(int x, int y, double pix)
        {
            ((vtkTextMapper)pixelActor?.GetMapper())?.SetInput("X/Y" + "\r\n" + x.ToString() + "/" + y.ToString() + ": " + pix.ToString());
        }
        #endregion

        #region 显示Text
        /// <summary>
        /// Corner index: 0 low-left, 1 low-right, 2 up-right, 3 up-left; any other index is
        /// ignored.
        /// </summary>
        public void SetInforTextVisible(int n, int b)
        {
            switch (n)
            {
                case 0: inforText.SetLowLeftTextVisible(b); break;
                case 1: inforText.SetLowRightTextVisible(b); break;
                case 2: inforText.SetUpRightTextVisible(b); break;
                case 3: inforText.SetUpLeftTextVisible(b); break;
                default: break;
            }
        }

        /// <summary>
        /// Uses the same corner index as SetInforTextVisible and requires OrientationTextOn first.
        /// </summary>
        public void SetOriTextVisible(int n, int b)
        {
            switch (n)
            {
                case 0: oritationText.SetLowLeftTextVisible(b); break;
                case 1: oritationText.SetLowRightTextVisible(b); break;
                case 2: oritationText.SetUpRightTextVisible(b); break;
                case 3: oritationText.SetUpLeftTextVisible(b); break;
                default: break;
            }
        }

        /// <summary>
        /// Null-tolerant variant that toggles all info corners together.
        /// </summary>
        public void SetInforTextVisible(int b)
        {
            inforText?.SetVisible(b);
        }

        /// <summary>
        /// Dereferences the orientation text without a check.
        /// </summary>
        public void SetOrientationTextVisible(int b)
        {
            oritationText.SetVisible(b);
        }

        /// <summary>
        /// Requires BorderOn to have run, and fails after Clear has dropped the border.
        /// </summary>
        public void SetBorderVisible(int b)
        {
            borderActor.SetVisibility(b);
        }
        #endregion

        #region 文字显示
        /// <summary>
        /// Null-tolerant and uses the same corner index; SetWWWL and SetGlobalDicomOperate write
        /// the window/level line into corner 1.
        /// </summary>
        public void SetInforText(int n, string s)
        {
            switch (n)
            {
                case 0: inforText?.SetLowLeftText(s); break;
                case 1: inforText?.SetLowRightText(s); break;
                case 2: inforText?.SetUpRightText(s); break;
                case 3: inforText?.SetUpLeftText(s); break;
                default: break;
            }
        }

        /// <summary>
        /// Requires OrientationTextOn; an index outside 0..3 is ignored.
        /// </summary>
        public void SetOriText(int n, string s)
        {
            switch (n)
            {
                case 0: oritationText.SetLowLeftText(s); break;
                case 1: oritationText.SetLowRightText(s); break;
                case 2: oritationText.SetUpRightText(s); break;
                case 3: oritationText.SetUpLeftText(s); break;
                default: break;
            }
        }
        /// <summary>
        /// Returns an empty string when there is no orientation text or the index is outside 0..3.
        /// </summary>
        public string GetOriText(int n)
        {
            if (oritationText == null)
                return "";

            switch (n)
            {
                case 0: return oritationText.GetLowLeftText();
                case 1: return oritationText.GetLowRightText();
                case 2: return oritationText.GetUpRightText();
                case 3: return oritationText.GetUpLeftText();
                default: break;
            }
            return "";
        }
        #endregion

        #region 切片
        /// <summary>
        /// Highest Z index of the actor's input, which comes from the data set by a Show method.
        /// </summary>
        public int GetZSliceMax()
        {
            return imageActor.GetWholeZMax();
        }
        #endregion

        #region 字体位置
        public void ResetOriTextPos()
        {
            oritationText?.SetPosToMid();
        }

        public void ResetInforTextPos()
        {
            inforText?.SetPosToCorner();
        }

        /// <summary>
        /// Forwards the optional font size to the text object's own layout calculation; does
        /// nothing without orientation text.
        /// </summary>
        public void ResetOriTextPosAndFontSize(int tempFontSize = 0)
        {
            oritationText?.CaculatePosToMid(tempFontSize);
        }

        public void ResetInforTextPosAndFontSize(int tempFontSize = 0)
        {
            inforText?.CaculateCornerInfoSizePadding(tempFontSize);
        }
        #endregion

        #region Set After Init

        /// <summary>
        /// Applies the slice at once and also records it, so later Show and ResetCamera calls keep
        /// it.
        /// </summary>
        public void SetSliceNumber(int n)
        {
            sliceNumber = n;
            this.imageActor.SetZSlice(n);
        }
        public int GetSliceNumber()
        {
            return sliceNumber;
        }
        /// <summary>
        /// Returns only the Z spacing; SideRulerOn multiplies it by the slice number.
        /// </summary>
        public double GetImageSpacing()
        {
            return this.imageData.GetSpacing()[2];
        }
        /// <summary>
        /// Built once. It draws a closed rectangle from five points sized to the window at call
        /// time, so ResetBorder is needed after a resize.
        /// </summary>
        public void BorderOn()
        {
            if (borderActor != null)
                return;

            borderActor = vtkActor2D.New();

            vtkPoints points = vtkPoints.New();
            vtkLineSource border = vtkLineSource.New();
            int[] winSize = windowRenderer.GetSize();
            int winWidth = winSize[0];
            int winHeigt = winSize[1];

            // Half-pixel insets keep the line inside the window: for 512x512 the corners are
            // (0.5,0.5), (511.5,0.5), (511.5,511.5), (0.5,511.5), and the fifth point repeats the
            // first to close the loop.
            points.InsertNextPoint(0.5, 0.5, 0);
            points.InsertNextPoint(winWidth - 0.5, 0.5, 0);
            points.InsertNextPoint(winWidth - 0.5, winHeigt - 0.5, 0);
            points.InsertNextPoint(0.5, winHeigt - 0.5, 0);
            points.InsertNextPoint(0.5, 0.5, 0);
            border.SetPoints(points);
            border.Update();
            vtkPolyDataMapper2D mapper = vtkPolyDataMapper2D.New();
            mapper.SetColorModeToDefault();
            mapper.SetInputData(border.GetOutput());

            borderActor.SetMapper(mapper);
            windowRenderer.AddActor(borderActor);
        }

        /// <summary>
        /// Rebuilds the points for the current size and feeds them to the existing mapper, so the
        /// actor and its selection color are kept.
        /// </summary>
        public void ResetBorder()
        {
            if (borderActor == null)
                return;

            vtkLineSource border = vtkLineSource.New();
            int[] winSize = windowRenderer.GetSize();
            int winWidth = winSize[0];
            int winHeigt = winSize[1];
            vtkPoints points = vtkPoints.New();

            points.InsertNextPoint(0.5, 0.5, 0);
            points.InsertNextPoint(winWidth - 0.5, 0.5, 0);
            points.InsertNextPoint(winWidth - 0.5, winHeigt - 0.5, 0);
            points.InsertNextPoint(0.5, winHeigt - 0.5, 0);
            points.InsertNextPoint(0.5, 0.5, 0);
            border.SetPoints(points);

            border.Update();
            vtkPolyDataMapper2D mapper = (vtkPolyDataMapper2D)borderActor.GetMapper();
            mapper.SetInputData(border.GetOutput());
            mapper.Update();

        }

        /// <summary>
        /// Requires BorderOn to have run first.
        /// </summary>
        public void SetBorderColor(double r, double g, double b)
        {
            borderActor.GetProperty().SetColor(r, g, b);
        }

        /// <summary>
        /// Sets the actor's window/level but not the recorded values, then shows them rounded to
        /// integers in info corner 1, so 400.6 appears as 401.
        /// </summary>
        public void SetWWWL(double WW, double WL)
        {
            if (imageActor == null)
                return;

            imageActor.GetProperty().SetColorWindow(WW);
            imageActor.GetProperty().SetColorLevel(WL);

            SetInforText(1, "W/L: " + imageActor.GetProperty().GetColorWindow().ToString("0.") + " " + imageActor.GetProperty().GetColorLevel().ToString("0."));
        }

        /// <summary>
        /// Same extent, slice and camera fit as ShowImage, but it neither re-adds the actor nor
        /// sets its input, and it then zooms by 1.3: a scale of 100 becomes about 76.9. The
        /// recorded zoom factor is left as it is.
        /// </summary>
        public void ResetCamera()
        {
            if (imageActor == null)
                return;
            int[] range = (imageData.GetExtent());
            double[] size = (imageData.GetBounds());
            imageActor.SetDisplayExtent(range[0], range[1], range[2], range[3], range[4], range[5]);
            imageActor.SetZSlice(sliceNumber);
            imageActor.Update();
            windowRenderer.ResetCamera(size[0], size[1], size[2], size[3], size[4], size[5]);
            windowRenderer.GetActiveCamera().SetParallelProjection(1);
            windowRenderer.GetActiveCamera().Zoom(1.3);
        }


        //鼠标是否点击选中视窗
        private bool _isChecked = false;
        /// <summary>
        /// The setter colors the border orange when selected and grey otherwise, if a border
        /// exists, and copies the flag to the film item; the getter returns only the stored flag.
        /// </summary>
        public bool isChecked//选中视窗时，边框显示为红色
        {
            set
            {
                _isChecked = value;
                if (_isChecked)
                {
                    borderActor?.GetProperty().SetColor(selectedRGB[0], selectedRGB[1], selectedRGB[2]);
                    if(showFilmImageItem!=null)
                        showFilmImageItem.isCheckd = true;
                }
                else
                {
                    borderActor?.GetProperty().SetColor(unSelected[0], unSelected[1], unSelected[2]);
                    if (showFilmImageItem != null)
                        showFilmImageItem.isCheckd = false;
                }

            }
            get
            {
                return _isChecked;
            }
        }
        #endregion

        #region 窗宽
        /// <summary>
        /// Reads the window live from the actor, which can differ from the recorded value in
        /// GetRecordWW.
        /// </summary>
        public double GetWW()
        {
            return imageActor.GetProperty().GetColorWindow();
        }
        #endregion

        #region 窗位
        public double GetWL()
        {
            return imageActor.GetProperty().GetColorLevel();
        }
        #endregion

        public vtkActor2D GetBorderActor()
        {
            return borderActor;
        }
        //获取颜色表
        public vtkScalarsToColors GetLookupTable()
        {
            return this.imageActor.GetProperty().GetLookupTable();
        }
        #region Clear
        /// <summary>
        /// Resets to the initial state: image actor removed, camera arrays zeroed in place,
        /// window/level and zoom factor cleared, border, pixel readout and ruler dropped so their
        /// On methods rebuild them, and data set to null. Text overlays are emptied but kept, so
        /// InforTextOn and OrientationTextOn return early afterward. The slice number, the initial
        /// parallel scale and the selection flag are kept.
        /// </summary>
        public void Clear()//所有置为初始值
        {
            windowRenderer.RemoveActor(imageActor);
            this.cameraPosition[0] = 0;
            this.cameraPosition[1] = 0;
            this.cameraPosition[2] = 0;
            this.cameraFocalPoint[0] = 0;
            this.cameraFocalPoint[1] = 0;
            this.cameraFocalPoint[2] = 0;

            this.currentWW = 0;
            this.currentParallelScale = 1;
            this.currentWL = 0;

            if (borderActor != null)
            {
                windowRenderer.RemoveActor(borderActor);
                borderActor = null;
            }

            if (inforText != null)
                inforText.Clear();
            if (oritationText != null)
                oritationText.Clear();
            this.imageData = null;
            if (pixelActor != null)
            {
                windowRenderer.RemoveActor(pixelActor);
                pixelActor = null;
            }

            if (m_crossScaleTool != null)
            {
                m_crossScaleTool.Clear();
                m_crossScaleTool = null;
            }
        }

        //清除，渲染器不再使用，这样可以避免每次关闭动画弹出框，不会删除渲染器对应的东西，但会删除渲染器
        public void ClearWithoutBorder()
        {
            // Keeps the border, the data and the recorded camera, window/level and zoom. It
            // removes the image actor and every observer on the renderer. Text overlays are
            // cleared and set to null, so their On methods build new ones, and the pixel readout
            // is disposed.
            windowRenderer.RemoveActor(imageActor);
            var actors = windowRenderer.GetActors();
            windowRenderer.RemoveAllObservers();
            if (inforText != null)
            {
                inforText.Clear();
                inforText = null;
            }
            if (oritationText != null)
            {
                oritationText.Clear();
                oritationText = null;
            }

            if (pixelActor != null)
            {
                windowRenderer.RemoveActor(pixelActor);
                pixelActor.Dispose();
                pixelActor = null;
            }


            if (m_crossScaleTool != null)
            {
                m_crossScaleTool.Clear();
                m_crossScaleTool = null;
            }
        }
        #endregion


        #region ALPR
        /// <summary>
        /// 左侧方位标记镜像交换(即面对患者，以人体为参考左侧变右侧)
        /// </summary>
        public void SetALPRPostionMirrorHorizontal()
        {
            // Swaps only the upper-left and lower-right labels: with the defaults, R and L trade
            // places.
            if (oritationText == null)
                return;
            string upleftStr = oritationText.GetLowRightText();
            string lowRightStr = oritationText.GetUpLeftText();
            oritationText.SetUpLeftText(upleftStr);
            oritationText.SetLowRightText(lowRightStr);
        }
        /// <summary>
        /// 上侧方位标记镜像交换(即面对患者，以人体为参考上侧变下侧)
        /// </summary>
        public void SetALPRPostionMirrorVertical()
        {
            // Swaps only the upper-right and lower-left labels: with the defaults, A and P trade
            // places.
            if (oritationText == null)
                return;
            string upRightStr = oritationText.GetUpRightText();
            string lowLeftStr = oritationText.GetLowLeftText();
            oritationText.SetUpRightText(lowLeftStr);
            oritationText.SetLowLeftText(upRightStr);
        }

        /// <summary>
        /// 顺时针旋转90°
        /// </summary>
        public void SetALPRPostionRollLeft90()
        {
            // Each label moves one corner: up-right to up-left, up-left to low-left, low-left to
            // low-right, and low-right to up-right. From the defaults this gives up-left A,
            // low-left R, low-right P, up-right L.
            if (oritationText == null)
                return;
            string upRightStr = oritationText.GetUpRightText();
            string lowRightStr = oritationText.GetLowRightText();
            string lowLeftStr = oritationText.GetLowLeftText();
            string upLeftStr = oritationText.GetUpLeftText();
            oritationText.SetUpLeftText(upRightStr);
            oritationText.SetLowLeftText(upLeftStr);
            oritationText.SetLowRightText(lowLeftStr);
            oritationText.SetUpRightText(lowRightStr);
        }

        /// <summary>
        /// 逆时针旋转90°
        /// </summary>
        public void SetALPRPostionRollRight90()
        {
            // The inverse of SetALPRPostionRollLeft90. From the defaults it gives up-left P,
            // low-left L, low-right A, up-right R.
            if (oritationText == null)
                return;
            string upRightStr = oritationText.GetUpRightText();
            string lowRightStr = oritationText.GetLowRightText();
            string lowLeftStr = oritationText.GetLowLeftText();
            string upLeftStr = oritationText.GetUpLeftText();
            oritationText.SetUpLeftText(lowLeftStr);
            oritationText.SetLowLeftText(lowRightStr);
            oritationText.SetLowRightText(upRightStr);
            oritationText.SetUpRightText(upLeftStr);
        }

        //根据旋转角度设置ALPR //镜像// 只支持翻转90度 //传过来的值为，值为正时为顺时针；值为负时为逆时针；根据这个值计算应旋转的角度

        public void SetALPRByRollAngle(double rollRotate, bool isMirV = false, bool isMirH = false)
        {
            //先还原
            {
                // Labels are first reset to their defaults, so repeated calls never stack.
                // Mirroring is applied before the rotation steps, and the orientation text must
                // already exist.
                oritationText.SetUpLeftText("R");
                oritationText.SetLowLeftText("P");
                oritationText.SetLowRightText("L");
                oritationText.SetUpRightText("A");
            }
            //默认镜像为水平，基于面向人设置
            {
                if (isMirH == true)
                {
                    SetALPRPostionMirrorHorizontal();
                }
                if (isMirV == true)
                {
                    SetALPRPostionMirrorVertical();
                }
            }
            if (rollRotate > 0)//角度为正时
            {
                // The step count is ceil((angle-45)/90): 30 gives 0, 90 gives 1, 135 gives 1, and
                // 136 or 180 give 2.
                int rotateCnt = (int)Math.Ceiling((rollRotate - 45) / 90.0);
                for (int i = 0; i < rotateCnt; i++)
                {
                    SetALPRPostionRollLeft90();
                }
            }
            else if (rollRotate < 0)
            {
                // The step count is floor((angle-45)/-90): -30 gives 0, -45 gives 1, -90 gives 1,
                // and -135 gives 2.
                int rotateCnt = (int)Math.Floor((rollRotate - 45) / -90.0);
                for (int i = 0; i < rotateCnt; i++)
                {
                    SetALPRPostionRollRight90();
                }
            }
        }

        /// <summary>
        /// 更新所有组件的位置
        /// </summary>
        /// <param name="rollRotate"></param>
        private void UpdateAllVtkRenderRotate(double rollRotate)
        {
            // Picks one of four fixed label layouts from the angle range; an angle of 45 or below,
            // above 315, or negative keeps the defaults. For 90 the labels become low-left L,
            // low-right A, up-right R, up-left P. Mirroring is not considered here.
            string lowLeftStr = "P";
            string lowRightStr = "L";
            string upRightStr = "A";
            string upLeftStr = "R";

            //绕Z轴正转90°
            if (rollRotate > 45 && rollRotate <= 135)
            {
                lowLeftStr = "L";
                lowRightStr = "A";
                upRightStr = "R";
                upLeftStr = "P";
            }
            //绕Z轴正转180°
            if (rollRotate > 135 && rollRotate <= 225)
            {
                lowLeftStr = "A";
                lowRightStr = "R";
                upRightStr = "P";
                upLeftStr = "L";
            }
            //绕Z轴正转270°
            if (rollRotate > 225 && rollRotate <= 315)
            {
                lowLeftStr = "R";
                lowRightStr = "P";
                upRightStr = "L";
                upLeftStr = "A";
            }
            SetOriText(0, lowLeftStr);
            SetOriText(1, lowRightStr);
            SetOriText(2, upRightStr);
            SetOriText(3, upLeftStr);
        }
        #endregion

        //设置矩阵变化，
        public void SetGlobalDicomOperate(ShowFilmImage globalDicomOpreateModel)
        {
            // Copies the model's camera position, focal point and roll, then relabels the
            // orientation corners for the roll. A nonzero zoom sets the parallel scale as an
            // absolute value rather than as a factor. Window/level is applied unless both equal
            // -999999 and is shown with one decimal, so 400 appears as "400.0".
            windowRenderer.GetActiveCamera().SetPosition(globalDicomOpreateModel.GetResetCurrentCameraPosition()[0], globalDicomOpreateModel.GetResetCurrentCameraPosition()[1], globalDicomOpreateModel.GetResetCurrentCameraPosition()[2]);
            windowRenderer.GetActiveCamera().SetFocalPoint(globalDicomOpreateModel.GetCurrentCameraFocalPoint()[0], globalDicomOpreateModel.GetCurrentCameraFocalPoint()[1], globalDicomOpreateModel.GetCurrentCameraFocalPoint()[2]);
            windowRenderer.GetActiveCamera().SetRoll(globalDicomOpreateModel.rotate);
            UpdateAllVtkRenderRotate(globalDicomOpreateModel.rotate);


            if (globalDicomOpreateModel.zoom != 0)
            {
                windowRenderer.GetActiveCamera().SetParallelScale(globalDicomOpreateModel.zoom);
            }

            if (globalDicomOpreateModel.WW != -999999 || globalDicomOpreateModel.WL != -999999)
            {
                imageActor.GetProperty().SetColorWindow(globalDicomOpreateModel.WW);
                imageActor.GetProperty().SetColorLevel(globalDicomOpreateModel.WL);
                SetInforText(1, "W/L: " + globalDicomOpreateModel.WW.ToString("0.0") + " " + globalDicomOpreateModel.WL.ToString("0.0"));

            }

        }

        #region 标尺
        /// <summary>
        /// Built only once and only when a film item is set. It passes Z spacing times slice number
        /// truncated to an int, so spacing 2.5 at slice 7 gives 17, and the ruler starts hidden. It
        /// reads the data through GetVtkImageData, which also logs to the console.
        /// </summary>
        public void SideRulerOn()
        {
            if (m_crossScaleTool == null && showFilmImageItem != null)
            {
                m_crossScaleTool = new ScaleTool();
                m_crossScaleTool.SetImageData(this.GetVtkImageData());
                m_crossScaleTool.SetRender(this.windowRenderer);
                m_crossScaleTool.DrawSideScale((int)(this.GetImageSpacing() * this.GetSliceNumber()));
                m_crossScaleTool.SetSideRulerShow(false);
            }
        }
        /// <summary>
        /// Does nothing until SideRulerOn has built the ruler.
        /// </summary>
        public void SetSideRulerVisible(bool boolSideRulerVisible)
        {
            m_crossScaleTool?.SetSideRulerShow(boolSideRulerVisible);
        }
        #endregion

        #region 设置初始缩放系数
        /// <summary>
        /// Snapshot of the camera's current parallel scale, kept apart from the accumulated zoom
        /// factor and reset by neither clear method.
        /// </summary>
        public void SetInitParallelScale()
        {
            ParallelScale = windowRenderer.GetActiveCamera().GetParallelScale();
        }
        public double GetInitParallelScale()
        {
            return ParallelScale;
        }
        #endregion

        #region MPR


        public vtkImageActor GetImageActor()
        {
            return imageActor;
        }
        #endregion

        #region GlobalAttribute

        /// <summary>
        /// Stays 0 until SetInitParallelScale runs.
        /// </summary>
        double ParallelScale = 0;//平行摄像机系数
        ScaleTool m_crossScaleTool = null;
        /// <summary>
        /// Orange converted from 0-255 components to the 0-1 range that VTK colors use.
        /// </summary>
        double[] selectedRGB = new double[] { System.Drawing.Color.Orange.R / 255.0, System.Drawing.Color.Orange.G / 255.0, System.Drawing.Color.Orange.B / 255.0 };
        /// <summary>
        /// Mid-grey used for an unselected border.
        /// </summary>
        double[] unSelected = new double[] { 0.5, 0.5, 0.5 };

        string str0 = "P";
        string str1 = "L";
        string str2 = "A";
        string str3 = "R";
        #endregion
    }
}
