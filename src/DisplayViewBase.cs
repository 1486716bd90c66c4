/*
 * Wraps a VTK render window, its interactor and its first renderer, and adds three lazily created
 * 2D overlays: corner information text, orientation letters and a pixel-value readout.
 * SetRenderWindow must be called before anything else, because nearly every member dereferences
 * the fields it fills. The Set/Get text methods return quietly when their overlay does not exist
 * yet, while the Reset methods assume it has been created. Both text overlays share one AnyEvt
 * subscription, whose handler re-lays out all overlays when a particular event id arrives. The
 * class also offers six camera presets and snapshot capture through vtkWindowToImageFilter.
 * Derived views raise the exposed Action callbacks.
 */
using System;
using System.Windows;
using Kitware.VTK;

namespace Melvevan.WS.Renderer;

public class DisplayViewBase
{
    protected vtkRenderWindow viewWindow;
    protected vtkRenderWindowInteractor windowInteractor;
    protected vtkRenderer windowRenderer;
    /// <summary>
    /// Stays null until the first of InforTextOn or OrientationTextOn subscribes it, which keeps
    /// the AnyEvt subscription to one regardless of call order.
    /// </summary>
    private vtkObject.vtkObjectEventHandler windowHandler;

    protected ViewTextActor inforText;
    protected ViewTextActor oritationText;
    protected vtkActor2D pixelActor;
    public Action<vtkRenderWindow> GetFocusRenderWindowAction { get; set; }
    public Action<vtkRenderWindow> DoubleClickAction { get; set; }
    public Action UpdateScrollBarValue { get; set; }

    #region 公共方法

    /// <summary>
    /// 加载渲染器
    /// </summary>
    /// <param name="rw"></param>
    public void SetRenderWindow(vtkRenderWindow rw)
    {
        // The window must already have an interactor and at least one renderer; only the first
        // renderer is used by this class.
        viewWindow = rw;
        windowInteractor = rw.GetInteractor();
        windowRenderer = rw.GetRenderers().GetFirstRenderer();
    }

    public void Show()
    {
        windowInteractor?.Render();
    }

    /// <summary>
    /// 相机位置
    /// </summary>
    /// <param name="p"></param>
    public virtual void SetCameraPos(int p)
    {
        // Bounds come from the currently visible props, not from stored image bounds. Each preset
        // puts the camera 100 units beyond one face, centred on the other two axes and aimed at
        // the centre. For example, with y from 0 to 300, case 1 puts the camera at y=400 looking
        // at y=150. ResetCamera then fits the distance to the bounds, so the offset only sets the
        // direction. A p outside 0 to 5 leaves the camera unchanged.
        double[] imageBounds = windowRenderer.ComputeVisiblePropBounds();
        double[] pos = new double[3];
        switch (p)
        {
            //front
            case 0:
                pos[0] = (imageBounds[1] + imageBounds[0]) / 2;
                pos[1] = imageBounds[2] - 100;
                pos[2] = (imageBounds[5] + imageBounds[4]) / 2;
                windowRenderer.GetActiveCamera().SetPosition(pos[0], pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint(pos[0], (imageBounds[2] + imageBounds[3]) / 2, pos[2]);
                // The side presets put negative z up on screen, while the head and feet presets
                // use positive y as up.
                windowRenderer.GetActiveCamera().SetViewUp(0, 0, -1);
                windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
                windowRenderer.GetActiveCamera().Zoom(1.25);
                break;
            //back
            case 1:
                pos[0] = (imageBounds[1] + imageBounds[0]) / 2;
                pos[1] = imageBounds[3] + 100;
                pos[2] = (imageBounds[5] + imageBounds[4]) / 2;
                windowRenderer.GetActiveCamera().SetPosition(pos[0], pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint(pos[0], (imageBounds[2] + imageBounds[3]) / 2, pos[2]);
                windowRenderer.GetActiveCamera().SetViewUp(0, 0, -1);
                windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
                windowRenderer.GetActiveCamera().Zoom(1.25);
                break;
            //left
            case 2:
                pos[0] = imageBounds[0] - 100;
                pos[1] = (imageBounds[2] + imageBounds[3]) / 2;
                pos[2] = (imageBounds[5] + imageBounds[4]) / 2;
                windowRenderer.GetActiveCamera().SetPosition(pos[0], pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint((imageBounds[1] + imageBounds[0]) / 2, pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetViewUp(0, 0, -1);
                windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
                windowRenderer.GetActiveCamera().Zoom(1.25);
                break;
            //right
            case 3:
                pos[0] = imageBounds[1] + 100; ;
                pos[1] = (imageBounds[2] + imageBounds[3]) / 2;
                pos[2] = (imageBounds[5] + imageBounds[4]) / 2;
                windowRenderer.GetActiveCamera().SetPosition(pos[0], pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint((imageBounds[1] + imageBounds[0]) / 2, pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetViewUp(0, 0, -1);
                windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
                windowRenderer.GetActiveCamera().Zoom(1.25);
                break;
            //head
            case 4:
                pos[0] = (imageBounds[0] + imageBounds[1]) / 2;
                pos[1] = (imageBounds[2] + imageBounds[3]) / 2;
                pos[2] = imageBounds[4] - 100;
                windowRenderer.GetActiveCamera().SetPosition(pos[0], pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint(pos[0], pos[1], (imageBounds[4] + imageBounds[5]) / 2);
                windowRenderer.GetActiveCamera().SetViewUp(0, 1, 0);
                windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
                windowRenderer.GetActiveCamera().Zoom(1.25);
                break;
            //feet
            case 5:
                pos[0] = (imageBounds[0] + imageBounds[1]) / 2;
                pos[1] = (imageBounds[2] + imageBounds[3]) / 2;
                pos[2] = imageBounds[5] + 100;
                windowRenderer.GetActiveCamera().SetPosition(pos[0], pos[1], pos[2]);
                windowRenderer.GetActiveCamera().SetFocalPoint(pos[0], pos[1], (imageBounds[4] + imageBounds[5]) / 2);
                windowRenderer.GetActiveCamera().SetViewUp(0, 1, 0);
                windowRenderer.ResetCamera(imageBounds[0], imageBounds[1], imageBounds[2], imageBounds[3], imageBounds[4], imageBounds[5]);
                windowRenderer.GetActiveCamera().Zoom(1.25);
                break;
        }
    }

    /// <summary>
    /// Azimuth turns the camera by d degrees about the view-up axis through the focal point; the
    /// rotation persists and accumulates across calls.
    /// </summary>
    public void RotateCamera(double d)
    {
        windowRenderer.GetActiveCamera().Azimuth(d);
        windowRenderer.Render();
        windowInteractor.Render();
    }

    /// <summary>
    /// 显示角落的病人文字信息
    /// </summary>
    public void InforTextOn()
    {
        // Idempotent: a second call returns before creating another actor or subscribing again.
        if (inforText != null)
            return;
        inforText = new ViewTextActor();
        inforText.SetImageRenderer(windowRenderer);
        inforText.InitText();
        inforText.SetPosToCorner();

        if (windowHandler == null)
        {
            windowHandler = RenderWindow_AnyEventHandler;
            viewWindow.AnyEvt += windowHandler;
        }
    }

    public ViewTextActor GetCornerInforActor()
    {
        return inforText;
    }

    /// <summary>
    /// Orientation letters are placed mid-edge in cyan; the subscription happens here too, in case
    /// InforTextOn was never called.
    /// </summary>
    public void OrientationTextOn()
    {
        if (oritationText != null)
            return;

        if (windowHandler == null)
        {
            windowHandler = RenderWindow_AnyEventHandler;
            viewWindow.AnyEvt += windowHandler;
        }

        oritationText = new ViewTextActor();
        oritationText.SetImageRenderer(windowRenderer);
        oritationText.InitText();
        oritationText.SetPosToMid();
        oritationText.SetColor(0, 1, 1);
        oritationText.SetLineWidth(4);
        oritationText.SetLowLeftText("F");
        oritationText.SetLowRightText("L");
        oritationText.SetUpRightText("H");
        oritationText.SetUpLeftText("R");
    }

    /// <summary>
    /// n selects the corner: 0 low-left, 1 low-right, 2 up-right, 3 up-left; any other n is
    /// ignored, and b is passed through as VTK's integer flag.
    /// </summary>
    public void SetInforTextVisible(int n, int b)
    {
        if (inforText == null)
            return;
        switch (n)
        {
            case 0:
                inforText.SetLowLeftTextVisible(b);
                break;
            case 1:
                inforText.SetLowRightTextVisible(b);
                break;
            case 2:
                inforText.SetUpRightTextVisible(b);
                break;
            case 3:
                inforText.SetUpLeftTextVisible(b);
                break;
        }
    }

    public void SetOriTextVisible(int n, int b)
    {
        if (oritationText == null)
            return;
        switch (n)
        {
            case 0:
                oritationText.SetLowLeftTextVisible(b);
                break;
            case 1:
                oritationText.SetLowRightTextVisible(b);
                break;
            case 2:
                oritationText.SetUpRightTextVisible(b);
                break;
            case 3:
                oritationText.SetUpLeftTextVisible(b);
                break;
        }
    }

    /// <summary>
    /// 角落文字的可见性
    /// 0不可见
    /// 1可见
    /// 3只有上面2个可见
    /// </summary>
    /// <param name="b"></param>
    public void SetInforTextVisible(int b)
    {
        inforText?.SetVisible(b);
    }

    /// <summary>
    /// 方位文字的可见性
    /// 0不可见
    /// 1可见
    /// </summary>
    /// <param name="b"></param>
    public void SetOrientationTextVisible(int b)
    {
        oritationText?.SetVisible(b);
    }

    /// <summary>
    /// Uses the same corner numbering as SetInforTextVisible; other n values are ignored.
    /// </summary>
    public void SetInforText(int n, string s)
    {
        if (inforText == null)
            return;
        switch (n)
        {
            case 0:
                inforText.SetLowLeftText(s);
                break;
            case 1:
                inforText.SetLowRightText(s);
                break;
            case 2:
                inforText.SetUpRightText(s);
                break;
            case 3:
                inforText.SetUpLeftText(s);
                break;
        }
    }

    /// <summary>
    /// 0 LowLeft
    /// 1 LowRight
    /// 2 UpRight 
    /// 3 UpLeft
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public string GetOriText(int n)
    {
        // Returns an empty string both when the overlay is missing and when n is out of range.
        if (oritationText == null)
            return "";
        switch (n)
        {
            case 0:
                return oritationText.GetLowLeftText();
            case 1:
                return oritationText.GetLowRightText();
            case 2:
                return oritationText.GetUpRightText();
            case 3:
                return oritationText.GetUpLeftText();
            default:
                return "";
        }
    }

    public void SetOriText(int n, string s)
    {
        if (oritationText == null)
            return;
        switch (n)
        {
            case 0:
                oritationText.SetLowLeftText(s);
                break;
            case 1:
                oritationText.SetLowRightText(s);
                break;
            case 2:
                oritationText.SetUpRightText(s);
                break;
            case 3:
                oritationText.SetUpLeftText(s);
                break;
        }
    }

    /// <summary>
    /// No null check, so OrientationTextOn must have been called first; the same holds for the
    /// three Reset methods below.
    /// </summary>
    public void ResetOriTextPos()
    {
        oritationText.SetPosToMid();
    }

    public void ResetInforTextPos()
    {
        inforText.SetPosToCorner();
    }

    /// <summary>
    /// tempFontSize is passed unchanged to the overlay's layout calculation.
    /// </summary>
    public void ResetOriTextPosAndFontSize(int tempFontSize = 0)
    {
        oritationText.CaculatePosToMid(tempFontSize);
    }

    public void ResetInforTextAndFontSize(int tempFontSize = 0)
    {
        inforText.CaculateCornerInfoSizePadding(tempFontSize);
    }

    public vtkRenderWindowInteractor GetInteractor()
    {
        return windowInteractor;
    }

    /// <summary>
    /// 获取渲染器
    /// </summary>
    public vtkRenderWindow GetRenderWindow()
    {
        return viewWindow;
    }

    /// <summary>
    /// 获取渲染
    /// </summary>
    public vtkRenderer GetRenderer()
    {
        return windowRenderer;
    }

    /// <summary>
    /// 像素值文本
    /// </summary>
    public void PixelPointOn()
    {
        // Idempotent; the text stays empty until SetPixelText. Its anchor is 10 display pixels
        // from the left at half the renderer height minus 2; for example, a height of 600 gives
        // y=298. Top justification makes the text hang down from that point.
        if (pixelActor != null)
            return;

        pixelActor = new vtkActor2D();
        windowRenderer.AddActor(pixelActor);

        vtkTextMapper textMapper = vtkTextMapper.New();
        textMapper.SetInput("");
        vtkTextProperty tprop = vtkTextProperty.New();
        tprop.SetFontSize(15);
        tprop.SetFontFamilyToTimes();
        tprop.SetVerticalJustificationToTop();
        tprop.SetJustificationToLeft();

        textMapper.SetTextProperty(tprop);
        pixelActor.SetMapper(textMapper);
        pixelActor.PickableOff();
        int[] windsize = windowRenderer.GetSize();
        pixelActor.SetPosition(10, windsize[1] / 2 - 2);
    }

    public void SetPixelVisible(int b)
    {
        pixelActor?.SetVisibility(b);
    }

    /// <summary>
    /// 切换像素文字的可见性
    /// </summary>
    public void TogglePixelVisible()
    {
        // (v + 1) % 2 maps 0 to 1 and 1 to 0.
        if (pixelActor != null)
            pixelActor?.SetVisibility((pixelActor.GetVisibility() + 1) % 2);
    }

    /// <summary>
    /// 重置像素文字位置 
    /// </summary>
    public void ResetPixelPos()
    {
        int[] windsize = windowRenderer.GetSize();
        // Recomputes the anchor from the current renderer size; it does nothing when PixelPointOn
        // has not run.
        pixelActor?.SetPosition(10, windsize[1] / 2 - 2);
    }

    /// <summary>
    /// x,y 图片上的位置
    /// pix 对应像素值
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="pix"></param>
    public void SetPixelText(int x, int y, double pix)
    {
        ((vtkTextMapper)pixelActor?.GetMapper())?.SetInput("X/Y\r\n" + x.ToString() + "/" + y.ToString() + ": " + pix.ToString());
    }

    /// <summary>
    /// Hides the corner text, turns the camera by d degrees and renders, then reads that frame from
    /// the back buffer before the window shows it. The rotation is not undone afterwards. The info
    /// text is then made visible whatever its earlier state was, and the window is rendered again.
    /// </summary>
    public vtkImageData GetHorizonImage(double d)
    {
        SetInforTextVisible(0);
        windowRenderer.GetActiveCamera().Azimuth(d);
        windowRenderer.Render();

        vtkWindowToImageFilter w2if = vtkWindowToImageFilter.New();
        w2if.SetInput(viewWindow);
        w2if.SetInputBufferTypeToRGB();
        w2if.SetReadFrontBuffer(0);
        w2if.Update();

        SetInforTextVisible(1);
        Show();
        return w2if.GetOutput();
    }

    /// <summary>
    /// Does not render first, so it captures whatever the back buffer currently holds, including
    /// any visible overlays.
    /// </summary>
    public vtkImageData GetWindowImage()
    {
        vtkWindowToImageFilter w2if = vtkWindowToImageFilter.New();
        w2if.SetInput(viewWindow);
        w2if.SetReadFrontBuffer(0);
        w2if.SetInputBufferTypeToRGB();
        w2if.Update();
        return w2if.GetOutput();
    }

    /// <summary>
    /// Elevation does not update the view-up vector, so OrthogonalizeViewUp keeps it perpendicular
    /// to the view direction; without it, view-up can become nearly parallel to that direction near
    /// plus or minus 90 degrees.
    /// </summary>
    public vtkImageData GetVerticalImage(double d)
    {
        SetInforTextVisible(0);
        windowRenderer.GetActiveCamera().Elevation(d);
        windowRenderer.GetActiveCamera().OrthogonalizeViewUp();
        windowInteractor.Render();

        vtkWindowToImageFilter w2if = vtkWindowToImageFilter.New();
        w2if.SetInput(viewWindow);
        w2if.SetInputBufferTypeToRGB();
        w2if.SetReadFrontBuffer(0);
        w2if.Update();

        SetInforTextVisible(1);
        Show();
        return w2if.GetOutput();
    }

    #endregion

    #region 事件

    /// <summary>
    /// Virtual so that derived views can extend it. On event id 99 it re-lays out the orientation
    /// text, the corner text and the pixel readout against the renderer's current size. Each step
    /// tolerates a missing overlay.
    /// </summary>
    public virtual void RenderWindow_AnyEventHandler(vtkObject sender, vtkObjectEventArgs e)
    {
        if (e.EventId == 99)
        {
            int[] windsize = windowRenderer.GetSize();
            // 说明resize了
            int width = windsize[0];
            int height = windsize[1];
            oritationText?.SetPosToMid();
            inforText?.SetPosToCorner();
            ResetPixelPos();
        }
    }

    #endregion
}
