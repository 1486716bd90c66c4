/*
 * Links three orthogonal 2D slice views, and optionally a 3D volume view, through crosshairs, so
 * that dragging, rotating or scrolling in one view moves the slices and crosshairs of the others.
 * The owner supplies the image and the views, calls Init and the InitCrossLine methods, and then
 * attaches mouse handlers with EnableOn, ViewSyncOn or ButtonOn. A left press picks a crosshair
 * part and stores a move state on its CrossLineActor. Mouse-move handlers read that state and the
 * shared picker's last position to move or rotate lines and change slices, and the release clears
 * the state. A press that hits no line goes to the image style as zoom, pan or window/level; with
 * isSync set, the release copies the result to the other two views.
 */
using System;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// SetImageData and the three SetXXView calls must come before any Init, InitCrossLine or
    /// Enable method, because those read imageData and the cached renderers and interactors
    /// directly. Init must also run before the InitCrossLine methods, which configure and add the
    /// actors that Init creates.
    /// </summary>
    public class FourViewControlTool
    {
        /// <summary>
        /// Each handler field holds its delegate while it is subscribed and is null otherwise. The
        /// enable methods subscribe only when the field is null, and the disable methods
        /// unsubscribe and reset it to null. Repeated enable calls therefore never attach a handler
        /// a second time, which would make it run twice per event.
        /// </summary>
        private vtkObject.vtkObjectEventHandler xyLeftHandler;
        private vtkObject.vtkObjectEventHandler xyLeftReHandler;
        private vtkObject.vtkObjectEventHandler xyMouseMove;
        private vtkObject.vtkObjectEventHandler xyMouseForward;
        private vtkObject.vtkObjectEventHandler xyMouseBackward;

        private vtkObject.vtkObjectEventHandler xzLeftHandler;
        private vtkObject.vtkObjectEventHandler xzLeftReHandler;
        private vtkObject.vtkObjectEventHandler xzMouseMove;
        private vtkObject.vtkObjectEventHandler xzMouseForward;
        private vtkObject.vtkObjectEventHandler xzMouseBackward;

        private vtkObject.vtkObjectEventHandler yzLeftHandler;
        private vtkObject.vtkObjectEventHandler yzLeftReHandler;
        private vtkObject.vtkObjectEventHandler yzMouseMove;
        private vtkObject.vtkObjectEventHandler yzMouseForward;
        private vtkObject.vtkObjectEventHandler yzMouseBackward;

        /// <summary>
        /// The right and middle release handlers are attached only by ViewSyncOn and removed only
        /// by ViewSyncOff. Each one copies zoom or pan from the view it fires in to the other two
        /// views.
        /// </summary>
        private vtkObject.vtkObjectEventHandler xyRightReHandler;
        private vtkObject.vtkObjectEventHandler xyMiddleReHandler;
        private vtkObject.vtkObjectEventHandler xzRightReHandler;
        private vtkObject.vtkObjectEventHandler yzRightReHandler;
        private vtkObject.vtkObjectEventHandler xzMiddleReHandler;
        private vtkObject.vtkObjectEventHandler yzMiddleReHandler;

        /// <summary>
        /// Set by FourViewOn and cleared by FourViewOff. It listens for left presses in the 3D
        /// view.
        /// </summary>
        private vtkObject.vtkObjectEventHandler vLeftButtonHandler;

        /// <summary>
        /// These are the pick targets. InitCrossLine gives them a line width of 6 and an opacity of
        /// 0.01, so they are nearly invisible but easy to hit. The press handlers compare the
        /// picked actor with these lines and with their centre actor.
        /// </summary>
        protected CrossLineActor crossLineXY;
        protected CrossLineActor crossLineXZ;
        protected CrossLineActor crossLineYZ;

        /// <summary>
        /// These are the visible partners of the pick targets; InitCrossLine colours them and makes
        /// them unpickable. The code here moves and rotates each pick target together with its
        /// partner, so the two stay on top of each other.
        /// </summary>
        protected CrossLineActor vCrossLineXY;
        protected CrossLineActor vCrossLineXZ;
        protected CrossLineActor vCrossLineYZ;

        /// <summary>
        /// Cached by SetXYView, SetXZView and SetYZView from each view's first renderer and its
        /// interactor. Picking, camera sync and rendering all go through these caches.
        /// </summary>
        private vtkRenderer xyRenderer, xzRenderer, yzRenderer;
        private vtkRenderWindowInteractor xyInteractor, xzInteractor, yzInteractor;

        private DisplayView2D xyView, xzView, yzView;
        private DisplayView3D volumeView;

        /// <summary>
        /// World centre of the volume, set by SetImageData. Pan sync measures camera offsets from
        /// this point, so a shift in one view turns into the same shift around the other views'
        /// centres.
        /// </summary>
        private double[] centerPos = new double[3];

        private vtkImageData imageData;

        /// <summary>
        /// The line actor grabbed by the last left press; every left release clears it. The rotate
        /// methods compare it with the second half of a line to decide whether their reference
        /// direction points the other way.
        /// </summary>
        private vtkActor pickedLine;
        /// <summary>
        /// A single picker shared by all three 2D views. UpdateLinePosXY and UpdateLinePosXZ read
        /// its last pick position instead of picking again. They therefore rely on the mouse-move
        /// handler having just picked in the same view.
        /// </summary>
        private vtkPropPicker m_Picker;
        /// <summary>
        /// Used only in the 3D view. Volume_LeftButtonPressEvt checks GetVolume to tell whether the
        /// pick hit a volume.
        /// </summary>
        private vtkVolumePicker volumePicker;

        //是否开启视图联动
        private bool isSync = false;

        //是否开启视野拖动
        private bool isMove;

        //是否开启视野缩放
        private bool isZoom;

        private double scaleRate = 1f;//缩放系数，单次缩放系数

        /// <summary>
        /// Red marker sphere in the 3D view. InitBall creates it on first use, and a left press on
        /// the volume moves it to the hit point.
        /// </summary>
        private vtkActor ballActor;

        #region

        //参数改变委托
        public Action UpdateScrollBarValue { get; set; }

        public Action<double[], int, int> UpdateLinePosAction { get; set; }
        #endregion

        /// <summary>
        /// Creates both pickers and the six crosshair actors. The InitCrossLine methods style these
        /// actors and add them to renderers, so this call has to come first.
        /// </summary>
        public void Init()
        {
            m_Picker = vtkPropPicker.New();
            volumePicker = vtkVolumePicker.New();
            crossLineXY = new CrossLineActor();
            crossLineXZ = new CrossLineActor();
            crossLineYZ = new CrossLineActor();
            vCrossLineXY = new CrossLineActor();
            vCrossLineXZ = new CrossLineActor();
            vCrossLineYZ = new CrossLineActor();
        }

        /// <summary>
        /// Styles the XY pair and adds nine actors to the XY renderer: four visible lines, four
        /// wide pick lines and the pick target's centre actor. It then centres both pairs on the
        /// middle of the volume in X and Y.
        /// </summary>
        public void InitCrossLineXY()
        {
            vCrossLineXY.Update();
            vCrossLineXY.SetHorizontalColor(0, 0.6, 0);
            vCrossLineXY.SetVerticalColor(0, 0, 0.6);
            vCrossLineXY.SetPickable(0);

            // The wide, almost transparent lines give the mouse a broad area to grab, while the
            // thin coloured partner lines are what the user sees.
            crossLineXY.SetLineWidth(6);
            crossLineXY.SetOpacity(0.01);
            crossLineXY.Update();

            xyRenderer.AddActor(vCrossLineXY.GetHorizontalLine1());
            xyRenderer.AddActor(vCrossLineXY.GetHorizontalLine2());
            xyRenderer.AddActor(vCrossLineXY.GetVerticalLine1());
            xyRenderer.AddActor(vCrossLineXY.GetVerticalLine2());
            xyRenderer.AddActor(crossLineXY.GetHorizontalLine1());
            xyRenderer.AddActor(crossLineXY.GetHorizontalLine2());
            xyRenderer.AddActor(crossLineXY.GetVerticalLine1());
            xyRenderer.AddActor(crossLineXY.GetVerticalLine2());
            xyRenderer.AddActor(crossLineXY.GetCenterActor());

            // The dimension is halved with integer division before scaling. With origin 0 and
            // spacing 0.5, 512 columns give 256 × 0.5 = 128, and 511 columns give 255 × 0.5 =
            // 127.5.
            double x = imageData.GetOrigin()[0] +
                       imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            double y = imageData.GetOrigin()[1] +
                       imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];

            // Every crosshair position in this class uses a depth of 1.0, so only the in-plane
            // coordinates ever change.
            crossLineXY.SetPosition(x, y, 1.0);
            vCrossLineXY.SetPosition(x, y, 1.0);
        }

        /// <summary>
        /// Same setup for the XZ view. The horizontal position comes from the X extent and the
        /// vertical from the Z extent, and the visible lines get their own pair of colours.
        /// </summary>
        public void InitCrossLineXZ()
        {
            crossLineXZ.SetLineWidth(6);
            crossLineXZ.Update();
            crossLineXZ.SetOpacity(0.01);

            vCrossLineXZ.Update();
            vCrossLineXZ.SetHorizontalColor(0.6, 0.6, 0);
            vCrossLineXZ.SetVerticalColor(0, 0.6, 0);
            vCrossLineXZ.SetPickable(0);


            xzRenderer.AddActor(vCrossLineXZ.GetHorizontalLine1());
            xzRenderer.AddActor(vCrossLineXZ.GetHorizontalLine2());
            xzRenderer.AddActor(vCrossLineXZ.GetVerticalLine1());
            xzRenderer.AddActor(vCrossLineXZ.GetVerticalLine2());
            xzRenderer.AddActor(crossLineXZ.GetHorizontalLine1());
            xzRenderer.AddActor(crossLineXZ.GetHorizontalLine2());
            xzRenderer.AddActor(crossLineXZ.GetVerticalLine1());
            xzRenderer.AddActor(crossLineXZ.GetVerticalLine2());
            xzRenderer.AddActor(crossLineXZ.GetCenterActor());

            double x1 = imageData.GetOrigin()[0] +
                        imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            double y1 = imageData.GetOrigin()[2] +
                        imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
            vCrossLineXZ.SetPosition(x1, y1, 1);
            crossLineXZ.SetPosition(x1, y1, 1);
        }

        /// <summary>
        /// Same setup for the YZ view, with the horizontal position from the Y extent and the
        /// vertical from the Z extent. Here the pick target's lines are added before the visible
        /// ones, the reverse order of the other two views.
        /// </summary>
        public void InitCrossLineYZ()
        {
            crossLineYZ.SetLineWidth(6);
            crossLineYZ.Update();
            crossLineYZ.SetOpacity(0.01);

            vCrossLineYZ.Update();
            vCrossLineYZ.SetHorizontalColor(0.6, 0.6, 0);
            vCrossLineYZ.SetVerticalColor(0, 0, 0.6);
            vCrossLineYZ.SetPickable(0);


            yzRenderer.AddActor(crossLineYZ.GetHorizontalLine1());
            yzRenderer.AddActor(crossLineYZ.GetHorizontalLine2());
            yzRenderer.AddActor(crossLineYZ.GetVerticalLine1());
            yzRenderer.AddActor(crossLineYZ.GetVerticalLine2());
            yzRenderer.AddActor(vCrossLineYZ.GetHorizontalLine1());
            yzRenderer.AddActor(vCrossLineYZ.GetHorizontalLine2());
            yzRenderer.AddActor(vCrossLineYZ.GetVerticalLine1());
            yzRenderer.AddActor(vCrossLineYZ.GetVerticalLine2());
            yzRenderer.AddActor(crossLineYZ.GetCenterActor());

            double x2 = imageData.GetOrigin()[1] +
                        imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];
            double y2 = imageData.GetOrigin()[2] +
                        imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
            crossLineYZ.SetPosition(x2, y2, 1);
            vCrossLineYZ.SetPosition(x2, y2, 1);
        }

        /// <summary>
        /// Stores the volume and computes centerPos with the same halved-dimension formula as the
        /// InitCrossLine methods. Example: origin (0, 0, −10), dims (512, 512, 101) and spacing
        /// (0.5, 0.5, 2) give (128, 128, −10 + 50 × 2 = 90).
        /// </summary>
        public void SetImageData(vtkImageData img)
        {
            imageData = img;
            centerPos[0] = imageData.GetOrigin()[0] +
                           imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            centerPos[1] = imageData.GetOrigin()[1] +
                           imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];
            centerPos[2] = imageData.GetOrigin()[2] +
                           imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
        }

        //设置2D试图
        public void SetXYView(DisplayView2D v)
        {
            // Only the first renderer of the view's render window is used, both for the crosshair
            // actors and for picking.
            xyView = v;
            xyRenderer = xyView.GetRenderWindow().GetRenderers().GetFirstRenderer();
            xyInteractor = xyView.GetInteractor();
        }

        public void SetXZView(DisplayView2D v)
        {
            xzView = v;
            xzRenderer = xzView.GetRenderWindow().GetRenderers().GetFirstRenderer();
            xzInteractor = xzView.GetInteractor();
        }

        public void SetYZView(DisplayView2D v)
        {
            yzView = v;
            yzRenderer = yzView.GetRenderWindow().GetRenderers().GetFirstRenderer();
            yzInteractor = yzView.GetInteractor();
        }

        //设置3D视图
        public void SetVolumeView(DisplayView3D v)
        {
            // Must be set before FourViewOn, which adds the ball and the press handler to this
            // view.
            volumeView = v;
        }

        //开启交互,DS界面使用
        public void EnableOn()
        {
            // Attaches the left press, left release, move and both wheel handlers to all three 2D
            // views, each only if it is not attached yet. The right and middle release handlers
            // are left to ViewSyncOn.
            if (xyLeftHandler == null)
            {
                xyLeftHandler = XY_LeftButtonPressEvt;
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt += xyLeftHandler;
            }

            if (xyLeftReHandler == null)
            {
                xyLeftReHandler = XY_LeftButtonReleaseEvt;
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt += xyLeftReHandler;
            }

            if (xyMouseMove == null)
            {
                xyMouseMove = XY_MouseMoveEvt;
                xyInteractor.GetInteractorStyle().MouseMoveEvt += xyMouseMove;
            }
            if (xyMouseBackward == null)
            {
                xyMouseBackward = XY_MoveBackwardEvt;
                xyInteractor.GetInteractorStyle().MouseWheelBackwardEvt += xyMouseBackward;
            }

            if (xyMouseForward == null)
            {
                xyMouseForward = XY_MoveForwardEvt;
                xyInteractor.GetInteractorStyle().MouseWheelForwardEvt += xyMouseForward;
            }

            if (xzLeftHandler == null)
            {
                xzLeftHandler = XZ_LeftButtonPressEvt;
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt += xzLeftHandler;
            }

            if (xzLeftReHandler == null)
            {
                xzLeftReHandler = XZ_LeftButtonReleaseEvt;
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt += xzLeftReHandler;
            }

            if (xzMouseMove == null)
            {
                xzMouseMove = XZ_MouseMoveEvt;
                xzInteractor.GetInteractorStyle().MouseMoveEvt += xzMouseMove;
            }

            if (xzMouseBackward == null)
            {
                xzMouseBackward = XZ_MoveBackwardEvt;
                xzInteractor.GetInteractorStyle().MouseWheelBackwardEvt += xzMouseBackward;
            }

            if (xzMouseForward == null)
            {
                xzMouseForward = XZ_MoveForwardEvt;
                xzInteractor.GetInteractorStyle().MouseWheelForwardEvt += xzMouseForward;
            }

            if (yzLeftHandler == null)
            {
                yzLeftHandler = YZ_LeftButtonPressEvt;
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt += yzLeftHandler;
            }

            if (yzMouseMove == null)
            {
                yzMouseMove = YZ_MouseMoveEvt;
                yzInteractor.GetInteractorStyle().MouseMoveEvt += yzMouseMove;
            }

            if (yzLeftReHandler == null)
            {
                yzLeftReHandler = YZ_LeftButtonReleaseEvt;
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt += yzLeftReHandler;
            }

            if (yzMouseBackward == null)
            {
                yzMouseBackward = YZ_MoveBackwardEvt;
                yzInteractor.GetInteractorStyle().MouseWheelBackwardEvt += yzMouseBackward;
            }

            if (yzMouseForward == null)
            {
                yzMouseForward = YZ_MoveForwardEvt;
                yzInteractor.GetInteractorStyle().MouseWheelForwardEvt += yzMouseForward;
            }

            ((vtkInteractorStyleImage) xyInteractor.GetInteractorStyle()).SetCurrentImageNumber(0);
            ((vtkInteractorStyleImage) xzInteractor.GetInteractorStyle()).SetCurrentImageNumber(0);
            ((vtkInteractorStyleImage) yzInteractor.GetInteractorStyle()).SetCurrentImageNumber(0);
            // The casts above require each style to be a vtkInteractorStyleImage; image number 0
            // points its window/level at the first image in the renderer. The pixel display is
            // then turned on for each view, and all three views are rendered so the change appears
            // at once.
            xyView.PixelPointOn();
            xzView.PixelPointOn();
            yzView.PixelPointOn();
            xyInteractor.Render();
            xzInteractor.Render();
            yzInteractor.Render();
        }

        //关闭交互,DS界面使用
        public void EnableOff()
        {
            // Turns off pan, zoom and sync first, so a later enable starts in plain window/level
            // mode. It then detaches the press, move, release and wheel handlers of all three
            // views.
            isMove = false;
            isSync = false;
            isZoom = false;
            if (xyLeftHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt -= xyLeftHandler;
                xyLeftHandler = null;
            }

            if (xzLeftHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt -= xzLeftHandler;
                xzLeftHandler = null;
            }

            if (yzLeftHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt -= yzLeftHandler;
                yzLeftHandler = null;
            }

            if (xyMouseMove != null)
            {
                xyInteractor.GetInteractorStyle().MouseMoveEvt -= xyMouseMove;
                xyMouseMove = null;
            }

            if (xyLeftReHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xyLeftReHandler;
                xyLeftReHandler = null;
            }

            if (xzMouseMove != null)
            {
                xzInteractor.GetInteractorStyle().MouseMoveEvt -= xzMouseMove;
                xzMouseMove = null;
            }

            if (xzLeftReHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xzLeftReHandler;
                xzLeftReHandler = null;
            }

            if (yzMouseMove != null)
            {
                yzInteractor.GetInteractorStyle().MouseMoveEvt -= yzMouseMove;
                yzMouseMove = null;
            }

            if (yzLeftReHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= yzLeftReHandler;
                yzLeftReHandler = null;
            }

            if (xyMouseBackward != null)
            {
                xyInteractor.GetInteractorStyle().MouseWheelBackwardEvt -= xyMouseBackward;
                xyMouseBackward = null;
            }

            if (xyMouseForward != null)
            {
                xyInteractor.GetInteractorStyle().MouseWheelForwardEvt -= xyMouseForward;
                xyMouseForward = null;
            }

            if (xzMouseBackward != null)
            {
                xzInteractor.GetInteractorStyle().MouseWheelBackwardEvt -= xzMouseBackward;
                xzMouseBackward = null;
            }

            if (xzMouseForward != null)
            {
                xzInteractor.GetInteractorStyle().MouseWheelForwardEvt -= xzMouseForward;
                xzMouseForward = null;
            }

            if (yzMouseBackward != null)
            {
                yzInteractor.GetInteractorStyle().MouseWheelBackwardEvt -= yzMouseBackward;
                yzMouseBackward = null;
            }

            if (yzMouseForward != null)
            {
                yzInteractor.GetInteractorStyle().MouseWheelForwardEvt -= yzMouseForward;
                yzMouseForward = null;
            }

            // ViewSyncOff finishes the job by removing the right and middle release handlers. The
            // left handlers it would also remove are already null at this point.
            ViewSyncOff();
        }


        // 关闭按键交互
        public void PressEnableOff()
        {
            // Detaches only the left press, release and move handlers, leaving wheel scrolling and
            // the sync handlers attached. It does the same work as ButtonOff.
            if (xyLeftHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt -= xyLeftHandler;
                xyLeftHandler = null;
            }

            if (xzLeftHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt -= xzLeftHandler;
                xzLeftHandler = null;
            }

            if (yzLeftHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt -= yzLeftHandler;
                yzLeftHandler = null;
            }

            if (xyMouseMove != null)
            {
                xyInteractor.GetInteractorStyle().MouseMoveEvt -= xyMouseMove;
                xyMouseMove = null;
            }

            if (xyLeftReHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xyLeftReHandler;
                xyLeftReHandler = null;
            }

            if (xzMouseMove != null)
            {
                xzInteractor.GetInteractorStyle().MouseMoveEvt -= xzMouseMove;
                xzMouseMove = null;
            }

            if (xzLeftReHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xzLeftReHandler;
                xzLeftReHandler = null;
            }

            if (yzMouseMove != null)
            {
                yzInteractor.GetInteractorStyle().MouseMoveEvt -= yzMouseMove;
                yzMouseMove = null;
            }

            if (yzLeftReHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= yzLeftReHandler;
                yzLeftReHandler = null;
            }
        }

        //关闭鼠标滚轮交互
        public void MouseWheelOff()
        {
            // Detaches only the wheel handlers. Scrolling no longer changes slices, but crosshair
            // dragging keeps working.
            if (xyMouseBackward != null)
            {
                xyInteractor.GetInteractorStyle().MouseWheelBackwardEvt -= xyMouseBackward;
                xyMouseBackward = null;
            }

            if (xyMouseForward != null)
            {
                xyInteractor.GetInteractorStyle().MouseWheelForwardEvt -= xyMouseForward;
                xyMouseForward = null;
            }

            if (xzMouseBackward != null)
            {
                xzInteractor.GetInteractorStyle().MouseWheelBackwardEvt -= xzMouseBackward;
                xzMouseBackward = null;
            }

            if (xzMouseForward != null)
            {
                xzInteractor.GetInteractorStyle().MouseWheelForwardEvt -= xzMouseForward;
                xzMouseForward = null;
            }

            if (yzMouseBackward != null)
            {
                yzInteractor.GetInteractorStyle().MouseWheelBackwardEvt -= yzMouseBackward;
                yzMouseBackward = null;
            }

            if (yzMouseForward != null)
            {
                yzInteractor.GetInteractorStyle().MouseWheelForwardEvt -= yzMouseForward;
                yzMouseForward = null;
            }
        }


        //2D与3D视图联动
        //开启视图联动
        public void ViewSyncOn()
        {
            // Turns sync on and attaches the left press, release and move handlers if they are
            // missing, because zoom, pan and window/level are copied in the left release handlers.
            // It also adds right and middle release handlers that copy zoom and pan, and it leaves
            // the wheel handlers as they are.
            isSync = true;

            vtkInteractorStyleImage xyStyle = (vtkInteractorStyleImage) xyInteractor.GetInteractorStyle();
            if (xyLeftHandler == null)
            {
                xyLeftHandler = XY_LeftButtonPressEvt;
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt += xyLeftHandler;
            }

            if (xyLeftReHandler == null)
            {
                xyLeftReHandler = XY_LeftButtonReleaseEvt;
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt += xyLeftReHandler;
            }

            if (xyMouseMove == null)
            {
                xyMouseMove = XY_MouseMoveEvt;
                xyInteractor.GetInteractorStyle().MouseMoveEvt += xyMouseMove;
            }

            if (xzLeftHandler == null)
            {
                xzLeftHandler = XZ_LeftButtonPressEvt;
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt += xzLeftHandler;
            }

            if (xzLeftReHandler == null)
            {
                xzLeftReHandler = XZ_LeftButtonReleaseEvt;
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt += xzLeftReHandler;
            }

            if (xzMouseMove == null)
            {
                xzMouseMove = XZ_MouseMoveEvt;
                xzInteractor.GetInteractorStyle().MouseMoveEvt += xzMouseMove;
            }

            if (yzLeftHandler == null)
            {
                yzLeftHandler = YZ_LeftButtonPressEvt;
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt += yzLeftHandler;
            }

            if (yzMouseMove == null)
            {
                yzMouseMove = YZ_MouseMoveEvt;
                yzInteractor.GetInteractorStyle().MouseMoveEvt += yzMouseMove;
            }

            if (yzLeftReHandler == null)
            {
                yzLeftReHandler = YZ_LeftButtonReleaseEvt;
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt += yzLeftReHandler;
            }

            // Each style is cast to vtkInteractorStyleImage, and the release handlers pass the
            // button-up on to that same style.
            if (xyMiddleReHandler == null)
            {
                xyMiddleReHandler = XY_MiddleButtonReleaseEvt;
                xyStyle.MiddleButtonReleaseEvt += xyMiddleReHandler;
            }

            if (xyRightReHandler == null)
            {
                xyRightReHandler = XY_RightButtonReleaseEvt;
                xyStyle.RightButtonReleaseEvt += xyRightReHandler;
            }

            vtkInteractorStyleImage xzstyle = (vtkInteractorStyleImage) xzInteractor.GetInteractorStyle();
            if (xzRightReHandler == null)
            {
                xzRightReHandler = XZ_RightButtonReleaseEvt;
                xzstyle.RightButtonReleaseEvt += xzRightReHandler;
            }

            if (xzMiddleReHandler == null)
            {
                xzMiddleReHandler = XZ_MiddleButtonReleaseEvt;
                xzstyle.MiddleButtonReleaseEvt += xzMiddleReHandler;
            }

            vtkInteractorStyleImage yzStyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();
            if (yzRightReHandler == null)
            {
                yzRightReHandler = YZ_RightButtonReleaseEvt;
                yzStyle.RightButtonReleaseEvt += yzRightReHandler;
            }

            if (yzMiddleReHandler == null)
            {
                yzMiddleReHandler = YZ_MiddleButtonReleaseEvt;
                yzStyle.MiddleButtonReleaseEvt += yzMiddleReHandler;
            }
        }

        //关闭视图联动
        public void ViewSyncOff()
        {
            // Clears sync and detaches every handler this class adds to the 2D views except the
            // wheel handlers. Afterwards, only slice scrolling from this class remains active in
            // those views.
            isSync = false;
            if (xyLeftHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt -= xyLeftHandler;
                xyLeftHandler = null;
            }

            if (xzLeftHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt -= xzLeftHandler;
                xzLeftHandler = null;
            }

            if (yzLeftHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt -= yzLeftHandler;
                yzLeftHandler = null;
            }

            if (xyMouseMove != null)
            {
                xyInteractor.GetInteractorStyle().MouseMoveEvt -= xyMouseMove;
                xyMouseMove = null;
            }

            if (xyLeftReHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xyLeftReHandler;
                xyLeftReHandler = null;
            }

            if (xzMouseMove != null)
            {
                xzInteractor.GetInteractorStyle().MouseMoveEvt -= xzMouseMove;
                xzMouseMove = null;
            }

            if (xzLeftReHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xzLeftReHandler;
                xzLeftReHandler = null;
            }

            if (yzMouseMove != null)
            {
                yzInteractor.GetInteractorStyle().MouseMoveEvt -= yzMouseMove;
                yzMouseMove = null;
            }

            if (yzLeftReHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= yzLeftReHandler;
                yzLeftReHandler = null;
            }

            if (xyMiddleReHandler != null)
            {
                xyInteractor.GetInteractorStyle().MiddleButtonReleaseEvt -= xyMiddleReHandler;
                xyMiddleReHandler = null;
            }

            if (xyRightReHandler != null)
            {
                xyInteractor.GetInteractorStyle().RightButtonReleaseEvt -= xyRightReHandler;
                xyRightReHandler = null;
            }

            if (xzRightReHandler != null)
            {
                xzInteractor.GetInteractorStyle().RightButtonReleaseEvt -= xzRightReHandler;
                xzRightReHandler = null;
            }

            if (xzMiddleReHandler != null)
            {
                xzInteractor.GetInteractorStyle().MiddleButtonReleaseEvt -= xzMiddleReHandler;
                xzMiddleReHandler = null;
            }

            vtkInteractorStyleImage yzstyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();
            if (yzRightReHandler != null)
            {
                yzstyle.RightButtonReleaseEvt -= yzRightReHandler;
                yzRightReHandler = null;
            }

            if (yzMiddleReHandler != null)
            {
                yzstyle.MiddleButtonReleaseEvt -= yzMiddleReHandler;
                yzMiddleReHandler = null;
            }
        }

        /// <summary>
        /// Shows or hides all six crosshair pairs with one value, passed as is to each pair. The
        /// press handlers read the visibility of the visible horizontal line to decide whether a
        /// grab counts.
        /// </summary>
        public void SetVisible(int b)
        {
            vCrossLineXY.SetVisible(b);
            crossLineXY.SetVisible(b);
            vCrossLineXZ.SetVisible(b);
            crossLineXZ.SetVisible(b);
            vCrossLineYZ.SetVisible(b);
            crossLineYZ.SetVisible(b);
        }

        /// <summary>
        /// Moves every slice and crosshair to a world point. X and Z indices are rounded by adding
        /// 0.5 before flooring, while Y is measured down from the last row. Slices go to views by
        /// axis: the Y index to yzView, the X index to xzView and the Z index to xyView.
        /// </summary>
        public void UpdateCrosslines(double x, double y, double z)
        {
            double valueX = 0;
            double valueY = 0;
            double valueZ = 0;
            // Example: x = 10.3 with origin 0 and spacing 0.5 gives 20.6 + 0.5 = 21.1, which
            // floors to 21. x = 10.1 gives 20.7, which floors to 20.
            valueX = (x - imageData.GetOrigin()[0]) / imageData.GetSpacing()[0] + 0.5;
            // This is Y mirrored in world units. With 512 rows, spacing 0.5, origin 0 and y = 100,
            // it gives 511 × 0.5 − 100 = 155.5. Divided by the spacing and rounded, that is index
            // 311, and the XY crosshair is drawn at 155.5.
            valueY = (imageData.GetDimensions()[1] - 1) * imageData.GetSpacing()[1] + imageData.GetOrigin()[1] - y;
            var exactIndexY = valueY / imageData.GetSpacing()[1];
            valueZ = (z - imageData.GetOrigin()[2]) / imageData.GetSpacing()[2] + 0.5;
            // Z is mirrored from dims × spacing: with 100 slices of 2, origin 0 and z = 30, the
            // result is 170. This value is the vertical position of both the XZ and the YZ
            // crosshairs.
            var flippedZ = imageData.GetDimensions()[2] * imageData.GetSpacing()[2] + imageData.GetOrigin()[2] - z;

            var indexX = (int) Math.Floor(valueX);
            var indexY = (int) Math.Round(exactIndexY);
            var indexZ = (int) Math.Floor(valueZ);
            yzView.SetSliceNumber(indexY);
            xzView.SetSliceNumber(indexX);
            xyView.SetSliceNumber(indexZ);
            // The XY pair takes x and the mirrored Y. The XZ pair takes the raw y as its
            // horizontal, and the YZ pair takes x. Each view is then redrawn with Show.
            crossLineXY.SetPosition(x, valueY, 1.0);
            vCrossLineXY.SetPosition(x, valueY, 1.0);
            crossLineXZ.SetPosition(y, flippedZ, 1.0);
            crossLineYZ.SetPosition(x, flippedZ, 1.0);
            vCrossLineXZ.SetPosition(y, flippedZ, 1.0);
            vCrossLineYZ.SetPosition(x, flippedZ, 1.0);
            yzView.Show();
            xzView.Show();
            xyView.Show();
        }

        /// <summary>
        /// Variant in which Y is rounded like X and Z, by adding 0.5 and flooring. The XY vertical
        /// position is Y mirrored over the full height, dims[1] × spacing. Slices and the other
        /// crosshairs are assigned as in UpdateCrosslines.
        /// </summary>
        public void UpdateCrosslinesPerfusion(double x, double y, double z)
        {
            double valueX = 0;
            double valueY = 0;
            double valueZ = 0;
            valueX = (x - imageData.GetOrigin()[0]) / imageData.GetSpacing()[0] + 0.5;
            valueY = (y - imageData.GetOrigin()[1]) / imageData.GetSpacing()[1] + 0.5;
            valueZ = (z - imageData.GetOrigin()[2]) / imageData.GetSpacing()[2] + 0.5;
            // Example: 256 rows, spacing 1, origin 0 and y = 40 give 256 − 40 = 216 for the XY
            // crosshair's vertical position.
            var flippedY = imageData.GetDimensions()[1] * imageData.GetSpacing()[1] + imageData.GetOrigin()[1] - y;
            var flippedZ = imageData.GetDimensions()[2] * imageData.GetSpacing()[2] + imageData.GetOrigin()[2] - z;

            var indexX = (int) Math.Floor(valueX);
            var indexY = (int) Math.Floor(valueY);
            var indexZ = (int) Math.Floor(valueZ);
            yzView.SetSliceNumber(indexY);
            xzView.SetSliceNumber(indexX);
            xyView.SetSliceNumber(indexZ);
            crossLineXY.SetPosition(x, flippedY, 1.0);
            vCrossLineXY.SetPosition(x, flippedY, 1.0);
            crossLineXZ.SetPosition(y, flippedZ, 1.0);
            vCrossLineXZ.SetPosition(y, flippedZ, 1.0);
            crossLineYZ.SetPosition(x, flippedZ, 1.0);
            vCrossLineYZ.SetPosition(x, flippedZ, 1.0);
            yzView.Show();
            xzView.Show();
            xyView.Show();
        }

        /// <summary>
        /// Takes voxel indices instead of world coordinates. It passes them straight on as slice
        /// numbers and converts them to positions with the spacing alone; the origin is not added.
        /// </summary>
        public void UpdateCrossLine(int x, int y, int z)
        {
            var valueX = x * imageData.GetSpacing()[0];
            var valueY = y * imageData.GetSpacing()[1];
            var valueZ = z * imageData.GetSpacing()[2];

            yzView.SetSliceNumber(y);
            xzView.SetSliceNumber(x);
            xyView.SetSliceNumber(z);
            crossLineXY.SetPosition(valueX, valueY, 1.0);
            vCrossLineXY.SetPosition(valueX, valueY, 1.0);
            // The XZ coordinates are measured back from the far ends. With 512 rows of 0.5 and y =
            // 100, the horizontal is 256 − 50 = 206; with 100 slices of 2 and z = 10, the vertical
            // is 200 − 20 = 180.
            crossLineXZ.SetPosition(imageData.GetSpacing()[1] * imageData.GetDimensions()[1] - valueY,
                imageData.GetSpacing()[2] * imageData.GetDimensions()[2] - valueZ,
                1.0);
            crossLineYZ.SetPosition(valueX, imageData.GetSpacing()[2] * imageData.GetDimensions()[2] - valueZ, 1.0);
            vCrossLineXZ.SetPosition(imageData.GetSpacing()[1] * imageData.GetDimensions()[1] - valueY,
                imageData.GetSpacing()[2] * imageData.GetDimensions()[2] - valueZ,
                1.0);
            vCrossLineYZ.SetPosition(valueX, imageData.GetSpacing()[2] * imageData.GetDimensions()[2] - valueZ, 1.0);

            yzView.Show();
            xzView.Show();
            xyView.Show();
        }

        /// <summary>
        /// Puts all three crosshair pairs back at the volume centre with zero rotation. It turns
        /// sync on and zoom and pan off, resets each view's reslicing and redraws. Each line's
        /// current Z angle is read before it is rotated by the negative of that angle, so the
        /// result is zero.
        /// </summary>
        public void ReInit()
        {
            // GetOrientation returns degrees, so a line at 30° is given −30 by the RateteZ calls
            // below.
            double angle = crossLineXY.GetHorizontalLine1().GetOrientation()[2];
            var x = imageData.GetOrigin()[0] +
                    imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            var y = imageData.GetOrigin()[1] +
                    imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];
            crossLineXY.SetPosition(x, y, 1.0);
            vCrossLineXY.SetPosition(x, y, 1.0);
            vCrossLineXY.RateteZ(-angle);
            crossLineXY.RateteZ(-angle);

            var x1 = imageData.GetOrigin()[0] +
                     imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            var y1 = imageData.GetOrigin()[2] +
                     imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
            vCrossLineXZ.SetPosition(x1, y1, 1);
            crossLineXZ.SetPosition(x1, y1, 1);
            double angle1 = crossLineXZ.GetHorizontalLine1().GetOrientation()[2];
            crossLineXZ.RateteZ(-angle1);
            vCrossLineXZ.RateteZ(-angle1);

            double angle2 = crossLineYZ.GetHorizontalLine1().GetOrientation()[2];
            var x2 = imageData.GetOrigin()[1] +
                     imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];
            var y2 = imageData.GetOrigin()[2] +
                     imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
            crossLineYZ.SetPosition(x2, y2, 1);
            vCrossLineYZ.SetPosition(x2, y2, 1);
            crossLineYZ.RateteZ(-angle2);
            vCrossLineYZ.RateteZ(-angle2);
            // Sync stays on after a re-init, so the next left release copies zoom, pan or
            // window/level to the other views.
            isSync = true;
            isZoom = false;
            isMove = false;
            // Runs after the lines are straightened. The rotate methods are where this class tilts
            // the reslice planes, through the SetReslicePlane calls.
            xyView.InitializeReslice();
            xzView.InitializeReslice();
            yzView.InitializeReslice();

            xyView.Show();
            xzView.Show();
            yzView.Show();
        }

        /// <summary>
        /// Like ReInit, it centres and straightens all crosshairs. Unlike ReInit, it keeps the mode
        /// flags and the reslicing as they are, moves each view to half its maximum slice and tells
        /// the owner. It neither renders nor calls Show.
        /// </summary>
        public void ReSet()
        {
            double angle = crossLineXY.GetHorizontalLine1().GetOrientation()[2];
            var x = imageData.GetOrigin()[0] +
                    imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            var y = imageData.GetOrigin()[1] +
                    imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];
            crossLineXY.SetPosition(x, y, 1.0);
            vCrossLineXY.SetPosition(x, y, 1.0);
            vCrossLineXY.RateteZ(-angle);
            crossLineXY.RateteZ(-angle);

            var x1 = imageData.GetOrigin()[0] +
                     imageData.GetDimensions()[0] / 2 * imageData.GetSpacing()[0];
            var y1 = imageData.GetOrigin()[2] +
                     imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
            vCrossLineXZ.SetPosition(x1, y1, 1);
            crossLineXZ.SetPosition(x1, y1, 1);
            double angle1 = crossLineXZ.GetHorizontalLine1().GetOrientation()[2];
            crossLineXZ.RateteZ(-angle1);
            vCrossLineXZ.RateteZ(-angle1);

            double angle2 = crossLineYZ.GetHorizontalLine1().GetOrientation()[2];

            var x2 = imageData.GetOrigin()[1] +
                     imageData.GetDimensions()[1] / 2 * imageData.GetSpacing()[1];
            var y2 = imageData.GetOrigin()[2] +
                     imageData.GetDimensions()[2] / 2 * imageData.GetSpacing()[2];
            crossLineYZ.SetPosition(x2, y2, 1);
            vCrossLineYZ.SetPosition(x2, y2, 1);
            crossLineYZ.RateteZ(-angle2);
            vCrossLineYZ.RateteZ(-angle2);

            xyView.SetSliceNumber(xyView.GetSliceMax() / 2);
            xzView.SetSliceNumber(xzView.GetSliceMax() / 2);
            yzView.SetSliceNumber(yzView.GetSliceMax() / 2);

            // Invoked once, after all three slice changes. The null-conditional call allows the
            // owner to register no listener.
            UpdateScrollBarValue?.Invoke();
        }

        //DS界面使用
        public void ButtonOff()
        {
            // Detaches the left press, release and move handlers, exactly as PressEnableOff does.
            // Mode flags, wheel handlers and sync handlers are not touched.
            if (xyLeftHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt -= xyLeftHandler;
                xyLeftHandler = null;
            }

            if (xzLeftHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt -= xzLeftHandler;
                xzLeftHandler = null;
            }

            if (yzLeftHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt -= yzLeftHandler;
                yzLeftHandler = null;
            }

            if (xyMouseMove != null)
            {
                xyInteractor.GetInteractorStyle().MouseMoveEvt -= xyMouseMove;
                xyMouseMove = null;
            }

            if (xyLeftReHandler != null)
            {
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xyLeftReHandler;
                xyLeftReHandler = null;
            }

            if (xzMouseMove != null)
            {
                xzInteractor.GetInteractorStyle().MouseMoveEvt -= xzMouseMove;
                xzMouseMove = null;
            }

            if (xzLeftReHandler != null)
            {
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= xzLeftReHandler;
                xzLeftReHandler = null;
            }

            if (yzMouseMove != null)
            {
                yzInteractor.GetInteractorStyle().MouseMoveEvt -= yzMouseMove;
                yzMouseMove = null;
            }

            if (yzLeftReHandler != null)
            {
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= yzLeftReHandler;
                yzLeftReHandler = null;
            }
        }

        //DS界面使用
        public void ButtonOn()
        {
            // Reattaches the left press, release and move handlers that ButtonOff removed.
            // Handlers that are already attached are left alone, and wheel and sync handlers are
            // not touched.
            if (xyLeftHandler == null)
            {
                xyLeftHandler = XY_LeftButtonPressEvt;
                xyInteractor.GetInteractorStyle().LeftButtonPressEvt += xyLeftHandler;
            }

            if (xyLeftReHandler == null)
            {
                xyLeftReHandler = XY_LeftButtonReleaseEvt;
                xyInteractor.GetInteractorStyle().LeftButtonReleaseEvt += xyLeftReHandler;
            }

            if (xyMouseMove == null)
            {
                xyMouseMove = XY_MouseMoveEvt;
                xyInteractor.GetInteractorStyle().MouseMoveEvt += xyMouseMove;
            }

            if (xzLeftHandler == null)
            {
                xzLeftHandler = XZ_LeftButtonPressEvt;
                xzInteractor.GetInteractorStyle().LeftButtonPressEvt += xzLeftHandler;
            }

            if (xzLeftReHandler == null)
            {
                xzLeftReHandler = XZ_LeftButtonReleaseEvt;
                xzInteractor.GetInteractorStyle().LeftButtonReleaseEvt += xzLeftReHandler;
            }

            if (xzMouseMove == null)
            {
                xzMouseMove = XZ_MouseMoveEvt;
                xzInteractor.GetInteractorStyle().MouseMoveEvt += xzMouseMove;
            }

            if (yzLeftHandler == null)
            {
                yzLeftHandler = YZ_LeftButtonPressEvt;
                yzInteractor.GetInteractorStyle().LeftButtonPressEvt += yzLeftHandler;
            }

            if (yzMouseMove == null)
            {
                yzMouseMove = YZ_MouseMoveEvt;
                yzInteractor.GetInteractorStyle().MouseMoveEvt += yzMouseMove;
            }

            if (yzLeftReHandler == null)
            {
                yzLeftReHandler = YZ_LeftButtonReleaseEvt;
                yzInteractor.GetInteractorStyle().LeftButtonReleaseEvt += yzLeftReHandler;
            }
        }

        /// <summary>
        /// Shows the marker ball in the 3D view, creating it on first use, and attaches the 3D
        /// left-press handler once. It needs SetVolumeView, and the press handler needs
        /// SetImageData.
        /// </summary>
        public void FourViewOn()
        {
            InitBall();

            // The ball is made visible on every call, even when the handler is already attached.
            ballActor.SetVisibility(1);

            if (vLeftButtonHandler == null)
            {
                vLeftButtonHandler = Volume_LeftButtonPressEvt;
                // The 3D handler goes on the style of the volume view's interactor, the same
                // pattern the 2D views use.
                volumeView.GetInteractor().GetInteractorStyle().LeftButtonPressEvt += vLeftButtonHandler;
            }
        }

        public void FourViewOff()
        {
            if (vLeftButtonHandler != null)
            {
                volumeView.GetInteractor().GetInteractorStyle().LeftButtonPressEvt -= vLeftButtonHandler;
                vLeftButtonHandler = null;
            }

            // Uses a null-conditional call because the ball exists only after FourViewOn has run
            // at least once.
            ballActor?.SetVisibility(0);
        }

        //设置坐标线可见情况
        public void SetCrossLineVisible(int b)
        {
            // Has the same effect as SetVisible; only the order of the calls differs.
            crossLineXY.SetVisible(b);
            crossLineXZ.SetVisible(b);
            crossLineYZ.SetVisible(b);
            vCrossLineXY.SetVisible(b);
            vCrossLineXZ.SetVisible(b);
            vCrossLineYZ.SetVisible(b);
        }

        //移动视野
        public void MoveOn()
        {
            // While set, a left drag that misses the crosshair is sent to the style as a
            // middle-button drag, which vtkInteractorStyleImage uses to pan. isZoom is checked
            // first, so zoom wins if both flags are set.
            isMove = true;
        }

        public void MoveOff()
        {
            isMove = false;
        }

        //缩放视野
        public void ZoomOn()
        {
            // While set, a left drag that misses the crosshair is sent to the style as a
            // right-button drag, which vtkInteractorStyleImage uses to zoom.
            isZoom = true;
        }

        public void ZoomOff()
        {
            isZoom = false;
        }


        //更改联动函数
        //联动XY视图
        private void UpdateLinePosXY()
        {
            // Handles a centre drag in the XY view. It moves the XY pair to the picker's last
            // position, sets the X and Y slices to match and moves the XZ and YZ crosshairs. It
            // does not pick itself, so it depends on XY_MouseMoveEvt having just picked.
            double[] pos = m_Picker.GetPickPosition();

            crossLineXY.SetPosition(pos[0], pos[1], 1.0);
            vCrossLineXY.SetPosition(pos[0], pos[1], 1.0);
            // Indices are floored from position divided by spacing, with no origin term: x = 10.3
            // at spacing 0.5 gives slice 20. The X index drives xzView and the Y index drives
            // yzView.
            var valueX = (int) Math.Floor(pos[0] / imageData.GetSpacing()[0]);
            var valueY = (int) Math.Floor(pos[1] / imageData.GetSpacing()[1]);
            yzView.SetSliceNumber(valueY);
            xzView.SetSliceNumber(valueX);
            UpdateScrollBarValue?.Invoke();

            //YZ视图
            var xySlicePos = (imageData.GetDimensions()[2] - xyView.GetSliceNumber()) * imageData.GetSpacing()[2];

            // xySlicePos is the depth of the current XY slice, mirrored: 100 slices of 2 at slice
            // 30 give (100 − 30) × 2 = 140. The XZ horizontal is Y mirrored over dims[1] ×
            // spacing, and the YZ horizontal is x.
            crossLineXZ.SetPosition(imageData.GetDimensions()[1] * imageData.GetSpacing()[1] - pos[1], xySlicePos, 1.0);
            crossLineYZ.SetPosition(pos[0], xySlicePos, 1.0);

            vCrossLineXZ.SetPosition(imageData.GetDimensions()[1] * imageData.GetSpacing()[1] - pos[1], xySlicePos, 1.0);
            vCrossLineYZ.SetPosition(pos[0], xySlicePos, 1.0);
        }

        //联动XZ视图
        private void UpdateLinePosXZ()
        {
            // Handles a centre drag in the XZ view, again using the picker's last position. The
            // horizontal axis is mirrored Y and the vertical axis is mirrored Z, so both indices
            // are flipped before they become slice numbers.
            double[] pos = m_Picker.GetPickPosition();

            crossLineXZ.SetPosition(pos[0], pos[1], 1.0);
            vCrossLineXZ.SetPosition(pos[0], pos[1], 1.0);
            // The horizontal axis is mirrored Y, flipped like Z below: dims[1] − 1 less the index.
            var valueX = imageData.GetDimensions()[1] - 1 - (int) (Math.Floor(pos[0] / imageData.GetSpacing()[1]));
            // Example: 100 slices of 2 and pos[1] = 30 floor to 15, which flips to 84 for xyView.
            // On the horizontal, 512 rows of 0.5 and pos[0] = 100 floor to 200, which flips to 311
            // for yzView.
            var valueY = (int) (Math.Floor(pos[1] / imageData.GetSpacing()[2]));
            valueY = imageData.GetDimensions()[2] - 1 - valueY;
            yzView.SetSliceNumber(valueX);
            xyView.SetSliceNumber(valueY);
            UpdateScrollBarValue?.Invoke();

            //XY,YZ视图
            var xzSlicePos = xzView.GetSliceNumber() * (imageData.GetSpacing()[0]);

            // The current XZ slice's X position, slice × spacing[0], becomes the horizontal of
            // both the XY and YZ crosshairs. The XY vertical is pos[0] mirrored back into Y; the
            // YZ vertical is pos[1] unchanged.
            crossLineXY.SetPosition(xzSlicePos,
                imageData.GetSpacing()[1] * imageData.GetDimensions()[1] - pos[0], 1.0);
            crossLineYZ.SetPosition(xzSlicePos, pos[1], 1.0);

            vCrossLineXY.SetPosition(xzSlicePos,
                imageData.GetSpacing()[1] * imageData.GetDimensions()[1] - pos[0], 1.0);
            vCrossLineYZ.SetPosition(xzSlicePos, pos[1], 1.0);
        }

        //联动YZ视图
        private void UpdateLinePosYZ()
        {
            // Handles a centre drag in the YZ view. Unlike the XY and XZ versions, it picks again
            // at the current event position. When nothing is hit, it skips every update but still
            // renders all three views.
            var xyPos = yzInteractor.GetEventPosition();
            int pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, yzRenderer);
            if (pick != 0)
            {
                double[] pos = m_Picker.GetPickPosition();

                crossLineYZ.SetPosition(pos[0], pos[1], 1.0);
                vCrossLineYZ.SetPosition(pos[0], pos[1], 1.0);
                // pos[0] is floored by the X spacing into xzView's slice. pos[1] lies on the
                // mirrored Z axis, so it is floored and flipped for xyView: 100 slices of 2 with
                // pos[1] = 30 give 84.
                var valueX = (int) (Math.Floor(pos[0] / imageData.GetSpacing()[0]));
                var valueY = (int) (Math.Floor(pos[1] / imageData.GetSpacing()[2]));
                valueY = imageData.GetDimensions()[2] - 1 - valueY;
                xzView.SetSliceNumber(valueX);
                xyView.SetSliceNumber(valueY);
                UpdateScrollBarValue?.Invoke();

                //XY,XZ视图
                var yzSlicePos = yzView.GetSliceNumber() * imageData.GetSpacing()[1];
                // The YZ slice's Y position is used unmirrored as the XY vertical and mirrored as
                // the XZ horizontal. Example: 512 rows of 0.5 at slice 100 give 50 for XY and 256
                // − 50 = 206 for XZ.
                var mirroredYzSlicePos = imageData.GetSpacing()[1] * imageData.GetDimensions()[1] - yzSlicePos;
                crossLineXZ.SetPosition(mirroredYzSlicePos, pos[1], 1.0);
                vCrossLineXZ.SetPosition(mirroredYzSlicePos, pos[1], 1.0);
                crossLineXY.SetPosition(pos[0], yzSlicePos, 1.0);
                vCrossLineXY.SetPosition(pos[0], yzSlicePos, 1.0);
            }

            xyInteractor.Render();
            xzInteractor.Render();
            yzInteractor.Render();
        }

        //旋转XY视图横线
        private void RotateLineXYH()
        {
            // Turns the XY crosshair so the grabbed horizontal half points at the cursor, then
            // tilts the other views' reslice planes and orientation letters to match. The angle is
            // absolute: it is measured between the centre-to-cursor vector and the line's rest
            // direction. The line is then rotated by the difference from its current angle.
            var pos = m_Picker.GetPickPosition();
            double[] xyCenter = crossLineXY.GetCenterActor().GetPosition();
            var vector1 = new[] {pos[0] - xyCenter[0], pos[1] - xyCenter[1]};
            var vector2 = new double[] {1, 0, 0};
            // The second horizontal half rests pointing left, so its reference is (−1, 0). With
            // that, turning either half counter-clockwise gives a positive angle.
            if (pickedLine == crossLineXY.GetHorizontalLine2())
            {
                vector2[0] = -1;
            }
            var PI = 3.1415926535897;
            var dotProduct = vector1[0] * vector2[0] + vector1[1] * vector2[1];
            var vectorLength1 = Math.Sqrt(vector1[0] * vector1[0] + vector1[1] * vector1[1]);
            var vectorLength2 = Math.Sqrt(vector2[0] * vector2[0] + vector2[1] * vector2[1]);
            // acos returns 0 to 180 degrees with no sign: a cursor at (1, 1) or (1, −1) from the
            // centre both give 45. The test below supplies the sign.
            var angle = Math.Acos(dotProduct / (vectorLength1 * vectorLength2)) * 180 / PI;
            // This is the negated 2D cross product of reference and cursor. When it is positive,
            // the cursor lies clockwise of the reference and the angle is negated. For reference
            // (1, 0), the cursor (1, −1) gives 1 and becomes −45, while (1, 1) keeps +45.
            if ((0 - vector2[0]) * (vector1[1] - 0) - (0 - vector2[1]) * (vector1[0] - 0) > 0)
            {
                angle = -angle;
            }

            // The current angle is read from the first horizontal line only, since the whole pair
            // turns together. Rotating by angle − currAngle sets the absolute angle: a line at 10°
            // with the cursor at 45° turns by 35°.
            double currAngle = crossLineXY.GetHorizontalLine1().GetOrientation()[2];
            crossLineXY.RateteZ(angle - currAngle);
            vCrossLineXY.RateteZ(angle - currAngle);
            // The XY angle is passed to UpdageSliceXY unchanged, whereas the XZ and YZ rotations
            // pass the negated angle to their slice updates.
            UpdageSliceXY(angle);

            // Picks the orientation letters for the other two views by 90° sectors of the angle.
            // The sector edges are ±45 and ±135.
            if (angle >= 135 && angle <= 180 || angle >= -180 && angle < -135)
            {
                xzView.SetOriText(3, "P");
                xzView.SetOriText(1, "A");
                yzView.SetOriText(3, "L");
                yzView.SetOriText(1, "R");
            }

            if (angle >= 45 & angle < 135)
            {
                xzView.SetOriText(3, "R");
                xzView.SetOriText(1, "L");
                yzView.SetOriText(3, "P");
                yzView.SetOriText(1, "A");
            }

            if (angle >= -45 && angle < 45)
            {
                yzView.SetOriText(3, "R");
                yzView.SetOriText(1, "L");
                xzView.SetOriText(3, "A");
                xzView.SetOriText(1, "P");
            }

            if (angle >= -135 && angle < -45)
            {
                xzView.SetOriText(3, "L");
                xzView.SetOriText(1, "R");
                yzView.SetOriText(3, "A");
                yzView.SetOriText(1, "P");
            }

            // Only the XY view is rendered here, because UpdageSliceXY has already rendered the XZ
            // and YZ views.
            xyInteractor.Render();
        }

        private void RotateLineXYV()
        {
            // Vertical counterpart of RotateLineXYH. The rest direction is up, (0, 1), or down for
            // the second vertical half, and the current angle comes from the first vertical line.
            // The angle then drives the same reslice update and letter sectors as the horizontal
            // case.
            var pos = m_Picker.GetPickPosition();
            double[] xyCenter = crossLineXY.GetCenterActor().GetPosition();
            var vector1 = new[] {pos[0] - xyCenter[0], pos[1] - xyCenter[1]};
            var vector2 = new double[] {0, 1, 0};

            var PI = 3.1415926535897;
            if (pickedLine == crossLineXY.GetVerticalLine2())
            {
                vector2[1] = -1;
            }
            var dotProduct = vector1[0] * vector2[0] + vector1[1] * vector2[1];
            var vectorLength1 = Math.Sqrt(vector1[0] * vector1[0] + vector1[1] * vector1[1]);
            var vectorLength2 = Math.Sqrt(vector2[0] * vector2[0] + vector2[1] * vector2[1]);
            var angle = Math.Acos(dotProduct / (vectorLength1 * vectorLength2)) * 180 / PI;
            double currAngle = crossLineXY.GetVerticalLine1().GetOrientation()[2];
            // With reference (0, 1), the test reduces to the cursor's x. A cursor at (−1, 1), a
            // counter-clockwise turn, keeps +45; a cursor at (1, 1) becomes −45.
            if ((0 - vector2[0]) * (vector1[1] - 0) - (0 - vector2[1]) * (vector1[0] - 0) > 0)
            {
                angle = -angle;
            }

            crossLineXY.RateteZ(angle - currAngle);
            vCrossLineXY.RateteZ(angle - currAngle);
            UpdageSliceXY(angle);

            if (angle >= 135 && angle <= 180 || angle >= -180 && angle < -135)
            {
                xzView.SetOriText(3, "P");
                xzView.SetOriText(1, "A");
                yzView.SetOriText(3, "L");
                yzView.SetOriText(1, "R");
            }

            if (angle >= 45 & angle < 135)
            {
                xzView.SetOriText(3, "R");
                xzView.SetOriText(1, "L");
                yzView.SetOriText(3, "P");
                yzView.SetOriText(1, "A");
            }

            if (angle >= -45 && angle < 45)
            {
                yzView.SetOriText(3, "R");
                yzView.SetOriText(1, "L");
                xzView.SetOriText(3, "A");
                xzView.SetOriText(1, "P");
            }

            if (angle >= -135 && angle < -45)
            {
                xzView.SetOriText(3, "L");
                xzView.SetOriText(1, "R");
                yzView.SetOriText(3, "A");
                yzView.SetOriText(1, "P");
            }

            xyInteractor.Render();
        }

        private void RotateLineXZH()
        {
            // Same angle measurement as RotateLineXYH, applied to the XZ crosshair. The negated
            // angle drives UpdateSliceXZ and the letter sectors, which update xyView and yzView.
            var pos = m_Picker.GetPickPosition();
            double[] xzCenter = crossLineXZ.GetCenterActor().GetPosition();
            var vector1 = new[] {pos[0] - xzCenter[0], pos[1] - xzCenter[1]};
            var vector2 = new double[] {1, 0, 0};

            var PI = 3.1415926535897;
            if (pickedLine == crossLineXZ.GetHorizontalLine2())
            {
                vector2[0] = -1;
            }
            var dotProduct = vector1[0] * vector2[0] + vector1[1] * vector2[1];
            var vectorLength1 = Math.Sqrt(vector1[0] * vector1[0] + vector1[1] * vector1[1]);
            var vectorLength2 = Math.Sqrt(vector2[0] * vector2[0] + vector2[1] * vector2[1]);
            var angle = Math.Acos(dotProduct / (vectorLength1 * vectorLength2)) * 180 / PI;
            double currAngle = crossLineXZ.GetHorizontalLine1().GetOrientation()[2];
            if ((0 - vector2[0]) * (vector1[1] - 0) - (0 - vector2[1]) * (vector1[0] - 0) > 0)
            {
                angle = -angle;
            }

            crossLineXZ.RateteZ(angle - currAngle);
            vCrossLineXZ.RateteZ(angle - currAngle);
            // For example, a cursor angle of 30 tilts the XY and YZ reslice planes by −30.
            UpdateSliceXZ(-angle);

            // Sectors are tested on −angle, with edges at ±45 and ±135. For example, angle = 60
            // gives −60, which falls in the −135 to −45 branch.
            if (-45 <= -angle && -angle < 45)
            {
                yzView.SetOriText(2, "H");
                yzView.SetOriText(0, "F");
                xyView.SetOriText(2, "A");
                xyView.SetOriText(0, "P");
            }

            if (45 <= -angle && -angle < 135)
            {
                yzView.SetOriText(2, "P");
                yzView.SetOriText(0, "A");
                xyView.SetOriText(2, "H");
                xyView.SetOriText(0, "F");
            }

            // This branch tests −angle ≥ 135 together with angle < 180, so it is taken for angles
            // of −135 and below. The next branch, for angles above 135, sets the same letters.
            if (135 <= -angle && angle < 180)
            {
                xyView.SetOriText(2, "P");
                xyView.SetOriText(0, "A");
                yzView.SetOriText(2, "F");
                yzView.SetOriText(0, "H");
            }

            if (-180 <= -angle && -angle < -135)
            {
                xyView.SetOriText(2, "P");
                xyView.SetOriText(0, "A");
                yzView.SetOriText(2, "F");
                yzView.SetOriText(0, "H");
            }

            if (-135 <= -angle && -angle < -45)
            {
                xyView.SetOriText(2, "F");
                xyView.SetOriText(0, "H");
                yzView.SetOriText(2, "A");
                yzView.SetOriText(0, "P");
            }

            xzInteractor.Render();
        }

        private void RotateLineXZV()
        {
            // Vertical counterpart for the XZ view, using the up reference and the first vertical
            // line's angle. Its letter sectors set the same texts as RotateLineXZH.
            var pos = m_Picker.GetPickPosition();
            double[] xzCenter = crossLineXZ.GetCenterActor().GetPosition();
            var vector1 = new[] {pos[0] - xzCenter[0], pos[1] - xzCenter[1]};
            var vector2 = new double[] {0, 1, 0};

            var PI = 3.1415926535897;
            if (pickedLine == crossLineXZ.GetVerticalLine2())
            {
                vector2[1] = -1;
            }
            var dotProduct = vector1[0] * vector2[0] + vector1[1] * vector2[1];
            var vectorLength1 = Math.Sqrt(vector1[0] * vector1[0] + vector1[1] * vector1[1]);
            var vectorLength2 = Math.Sqrt(vector2[0] * vector2[0] + vector2[1] * vector2[1]);
            var angle = Math.Acos(dotProduct / (vectorLength1 * vectorLength2)) * 180 / PI;
            double currAngle = crossLineXZ.GetVerticalLine1().GetOrientation()[2];
            if ((0 - vector2[0]) * (vector1[1] - 0) - (0 - vector2[1]) * (vector1[0] - 0) > 0)
            {
                angle = -angle;
            }

            crossLineXZ.RateteZ(angle - currAngle);
            vCrossLineXZ.RateteZ(angle - currAngle);
            // Like the horizontal case, it passes the negated angle to the XZ slice update.
            UpdateSliceXZ(-angle);

            if (-45 <= -angle && -angle < 45)
            {
                xyView.SetOriText(2, "A");
                xyView.SetOriText(0, "P");
                yzView.SetOriText(2, "H");
                yzView.SetOriText(0, "F");
            }

            if (45 <= -angle && -angle < 135)
            {
                xyView.SetOriText(2, "H");
                xyView.SetOriText(0, "F");
                yzView.SetOriText(2, "P");
                yzView.SetOriText(0, "A");
            }

            if (135 <= -angle && angle < 180)
            {
                xyView.SetOriText(2, "P");
                xyView.SetOriText(0, "A");
                yzView.SetOriText(2, "F");
                yzView.SetOriText(0, "H");
            }

            if (-180 <= -angle && -angle < -135)
            {
                xyView.SetOriText(2, "P");
                xyView.SetOriText(0, "A");
                yzView.SetOriText(2, "F");
                yzView.SetOriText(0, "H");
            }

            if (-135 <= -angle && -angle < -45)
            {
                xyView.SetOriText(2, "F");
                xyView.SetOriText(0, "H");
                yzView.SetOriText(2, "A");
                yzView.SetOriText(0, "P");
            }

            xzInteractor.Render();
        }

        //旋转YZ视图横线
        private void RotateLineYZH()
        {
            // Same measurement for the YZ crosshair. UpdateSliceYZ gets the negated angle, but the
            // letter sectors below test the angle itself.
            var pos = m_Picker.GetPickPosition();
            double[] yzCenter = crossLineYZ.GetCenterActor().GetPosition();
            var vector1 = new[] {pos[0] - yzCenter[0], pos[1] - yzCenter[1]};
            var PI = 3.1415926535897;
            var vector2 = new double[] {1, 0, 0};
            if (pickedLine == crossLineYZ.GetHorizontalLine2())
            {
                vector2[0] = -1;
            }
            var dotProduct = vector1[0] * vector2[0] + vector1[1] * vector2[1];
            var vectorLength1 = Math.Sqrt(vector1[0] * vector1[0] + vector1[1] * vector1[1]);
            var vectorLength2 = Math.Sqrt(vector2[0] * vector2[0] + vector2[1] * vector2[1]);
            var angle = Math.Acos(dotProduct / (vectorLength1 * vectorLength2)) * 180 / PI;
            var currAngle = crossLineYZ.GetHorizontalLine1().GetOrientation()[2];

            if ((0 - vector2[0]) * (vector1[1] - 0) - (0 - vector2[1]) * (vector1[0] - 0) > 0)
            {
                angle = -angle;
            }
            // Writes every computed angle to the console, once per mouse move while this rotation
            // runs.
            Console.WriteLine(angle);
            crossLineYZ.RateteZ(angle - currAngle);
            vCrossLineYZ.RateteZ(angle - currAngle);
            // For example, a cursor angle of 30 tilts the XY and XZ reslice planes by −30.
            UpdateSliceYZ(-angle);

            // These sectors set letters on xyView and xzView. The branch for 135 and above has no
            // upper bound, and it covers every value up to 180 that acos and the sign flip can
            // produce.
            if (-135 <= angle && angle < -45)
            {
                xyView.SetOriText(3, "F");
                xyView.SetOriText(1, "H");
                xzView.SetOriText(2, "L");
                xzView.SetOriText(0, "R");
            }
            if (-180 <= angle && angle < -135)
            {
                xyView.SetOriText(3, "L");
                xyView.SetOriText(1, "R");
                xzView.SetOriText(2, "F");
                xzView.SetOriText(0, "H");
            }

            if (135 <= angle)
            {
                xyView.SetOriText(3, "L");
                xyView.SetOriText(1, "R");
                xzView.SetOriText(2, "F");
                xzView.SetOriText(0, "H");
            }

            if (45 <= angle && angle < 135)
            {
                xyView.SetOriText(3, "H");
                xyView.SetOriText(1, "F");
                xzView.SetOriText(2, "R");
                xzView.SetOriText(0, "L");
            }

            if (-45 <= angle && angle < 45)
            {
                xyView.SetOriText(3, "R");
                xyView.SetOriText(1, "L");
                xzView.SetOriText(2, "H");
                xzView.SetOriText(0, "F");
            }

            yzInteractor.Render();
        }

        private void RotateLineYZV()
        {
            // Vertical counterpart for the YZ view. It uses the same negated slice update and the
            // same letter sectors tested on the unnegated angle.
            var pos = m_Picker.GetPickPosition();
            double[] yzCenter = crossLineYZ.GetCenterActor().GetPosition();
            var vector1 = new[] {pos[0] - yzCenter[0], pos[1] - yzCenter[1]};
            var vector2 = new double[] {0, 1, 0};
            var PI = 3.1415926535897;
            if (pickedLine == crossLineYZ.GetVerticalLine2())
            {
                vector2[1] = -1;
            }
            var dotProduct = vector1[0] * vector2[0] + vector1[1] * vector2[1];
            var vectorLength1 = Math.Sqrt(vector1[0] * vector1[0] + vector1[1] * vector1[1]);
            var vectorLength2 = Math.Sqrt(vector2[0] * vector2[0] + vector2[1] * vector2[1]);
            var angle = Math.Acos(dotProduct / (vectorLength1 * vectorLength2)) * 180 / PI;
            double currAngle = crossLineYZ.GetVerticalLine1().GetOrientation()[2];
            if ((0 - vector2[0]) * (vector1[1] - 0) - (0 - vector2[1]) * (vector1[0] - 0) > 0)
            {
                angle = -angle;
            }

            crossLineYZ.RateteZ(angle - currAngle);
            vCrossLineYZ.RateteZ(angle - currAngle);
            // For example, an angle of 45 reaches UpdateSliceYZ as −45.
            UpdateSliceYZ(-angle);

            if (-135 <= angle && angle < -45)
            {
                xyView.SetOriText(3, "F");
                xyView.SetOriText(1, "H");
                xzView.SetOriText(2, "L");
                xzView.SetOriText(0, "R");
            }
            if (-180 <= angle && angle < -135)
            {
                xyView.SetOriText(3, "L");
                xyView.SetOriText(1, "R");
                xzView.SetOriText(2, "F");
                xzView.SetOriText(0, "H");
            }

            if (135 <= angle)
            {
                xyView.SetOriText(3, "L");
                xyView.SetOriText(1, "R");
                xzView.SetOriText(2, "F");
                xzView.SetOriText(0, "H");
            }

            if (45 <= angle && angle < 135)
            {
                xyView.SetOriText(3, "H");
                xyView.SetOriText(1, "F");
                xzView.SetOriText(2, "R");
                xzView.SetOriText(0, "L");
            }

            if (-45 <= angle && angle < 45)
            {
                xyView.SetOriText(3, "R");
                xyView.SetOriText(1, "L");
                xzView.SetOriText(2, "H");
                xzView.SetOriText(0, "F");
            }

            yzInteractor.Render();
        }

        /// <summary>
        /// 切片视图矫正
        /// </summary>
        /// <param name="d"></param>
        private void UpdageSliceXY(double d)
        {
            // Rotates the in-plane right (1, 0) and up (0, 1) axes by d degrees and passes them to
            // the XZ and YZ views as reslice plane vectors, then redraws those two views. The
            // angle comes from the XY crosshair, so those views follow its tilt.
            double[] viewRightVector = {1, 0, 0};
            double[] viewUpVector = {0, 1, 0};

            //角度制，求弧度制时要用到
            double angle = d; // Angle;
            //旋转系数
            double sinAngle = Math.Round(Math.Sin(1 * angle * (Math.PI / 180)), 5);
            // Rounding to five decimal places snaps the exact cases. In floating point, cos 90° is
            // about 6e-17; rounded it becomes 0, so an axis at a right angle gets no stray
            // component.
            double cosAngle = Math.Round(Math.Cos(1 * angle * (Math.PI / 180)), 5);
            //旋转后的方向
            double xAxisX = cosAngle * viewRightVector[0] - sinAngle * viewRightVector[1];
            // This is a standard 2D rotation: right becomes (cos, sin) and up becomes (−sin, cos).
            // At 90°, right is (0, 1) and up is (−1, 0); at 0°, both stay as they were.
            double xAxisY = sinAngle * viewRightVector[0] + cosAngle * viewRightVector[1];

            double yAxisX = cosAngle * viewUpVector[0] - sinAngle * viewUpVector[1];
            double yAxisY = sinAngle * viewUpVector[0] + cosAngle * viewUpVector[1];

            // xzView takes the rotated right as its Z vector and the negated rotated up as its X
            // vector. yzView takes up as Z and right as X. Both views get (0, 0, −1) as Y.
            xzView.SetReslicePlaneZ(xAxisX, xAxisY, viewRightVector[2]);
            xzView.SetReslicePlaneX(-yAxisX, -yAxisY, -viewUpVector[2]);
            xzView.SetReslicePlaneY(0, 0, -1);

            yzView.SetReslicePlaneZ(yAxisX, yAxisY, viewUpVector[2]);
            yzView.SetReslicePlaneX(xAxisX, xAxisY, viewRightVector[2]);
            yzView.SetReslicePlaneY(0, 0, -1);

            // Each target view's actor is updated before rendering; xyView is rendered by the
            // caller.
            xzView.UpdateActor();
            yzView.UpdateActor();

            xzInteractor.Render();
            yzInteractor.Render();
        }

        private void UpdateSliceXZ(double d)
        {
            // Uses the same rotation, but up starts as (0, −1), so right becomes (cos, sin) and up
            // becomes (sin, −cos). The 2D pair is written into the Y and Z components of each
            // vector with X fixed, so the XY and YZ views tilt about X.
            double[] viewRightVector = {1, 0, 0};
            double[] viewUpVector = {0, -1, 0};
            //角度制，求弧度制时要用到
            double angle = d; //Angle;
            //旋转系数
            double sinAngle = Math.Round(Math.Sin(1 * angle * (Math.PI / 180)), 5);
            double cosAngle = Math.Round(Math.Cos(1 * angle * (Math.PI / 180)), 5);
            //旋转后的方向
            double xAxisX = cosAngle * viewRightVector[0] - sinAngle * viewRightVector[1];
            double xAxisY = sinAngle * viewRightVector[0] + cosAngle * viewRightVector[1];

            double yAxisX = cosAngle * viewUpVector[0] - sinAngle * viewUpVector[1];
            // Example at 90°: right gives (0, 1) and up gives (1, 0).
            double yAxisY = sinAngle * viewUpVector[0] + cosAngle * viewUpVector[1];

            // For example, at 90° xyView gets Y = (0, 0, 1) and Z = (0, 1, 0); at 0° it gets (0,
            // 1, 0) and (0, 0, −1).
            xyView.SetReslicePlaneY(viewRightVector[2], xAxisX, xAxisY);
            xyView.SetReslicePlaneZ(viewUpVector[2], yAxisX, yAxisY);
            xyView.SetReslicePlaneX(1, 0, 0);

            yzView.SetReslicePlaneX(1, 0, 0);
            yzView.SetReslicePlaneY(viewUpVector[2], yAxisX, yAxisY);
            yzView.SetReslicePlaneZ(viewRightVector[2], -xAxisX, -xAxisY);

            xyView.UpdateActor();
            yzView.UpdateActor();

            yzView.UpdateActor();
            xyView.UpdateActor();

            xyInteractor.Render();
            yzInteractor.Render();
        }

        private void UpdateSliceYZ(double d)
        {
            // Uses the same rotation as UpdateSliceXZ, but the 2D pair goes into the X and Z
            // components with Y fixed, so the XY and XZ views tilt about Y.
            double[] viewRightVector = {1, 0, 0};
            double[] viewUpVector = {0, -1, 0};
            //角度制，求弧度制时要用到
            double angle = d; //Angle;
            //旋转系数
            double sinAngle = Math.Round(Math.Sin(1 * angle * (Math.PI / 180)), 5);
            double cosAngle = Math.Round(Math.Cos(1 * angle * (Math.PI / 180)), 5);
            //旋转后的方向
            double xAxisX = cosAngle * viewRightVector[0] - sinAngle * viewRightVector[1];
            double xAxisY = sinAngle * viewRightVector[0] + cosAngle * viewRightVector[1];

            double yAxisX = cosAngle * viewUpVector[0] - sinAngle * viewUpVector[1];
            double yAxisY = sinAngle * viewUpVector[0] + cosAngle * viewUpVector[1];

            // xyView takes its X vector from right and its Z vector from up. xzView takes its Z
            // vector from right and its Y vector from up, and its X vector is fixed at (0, −1, 0).
            xyView.SetReslicePlaneX(xAxisX, viewRightVector[2], xAxisY);
            xyView.SetReslicePlaneY(0, 1, 0);
            xyView.SetReslicePlaneZ(yAxisX, viewUpVector[2], yAxisY);

            xzView.SetReslicePlaneY(yAxisX, viewUpVector[2], yAxisY);
            xzView.SetReslicePlaneX(0, -1, 0);
            xzView.SetReslicePlaneZ(xAxisX, viewRightVector[2], xAxisY);

            xzView.UpdateActor();
            xyView.UpdateActor();


            xyInteractor.Render();
            xzInteractor.Render();
        }

        /// <summary>
        /// 3D视图指示球
        /// </summary>
        private void InitBall()
        {
            // Builds the marker on the first call only: a sphere of radius 3 at the origin,
            // coloured red and added to the 3D renderer. Later moves change the actor's position,
            // so the sphere source itself stays at the origin.
            if (ballActor == null)
            {
                ballActor = vtkActor.New();
                var sphereSource = vtkSphereSource.New();
                sphereSource.SetCenter(0, 0, 0);
                sphereSource.SetRadius(3);
                sphereSource.Update();
                var mapper = vtkPolyDataMapper.New();
                mapper.SetInputData(sphereSource.GetOutput());
                mapper.Update();
                ballActor.SetMapper(mapper);
                ballActor.GetProperty().SetColor(1, 0, 0);

                volumeView.GetRenderer().AddActor(ballActor);
            }
        }

        //DS按下事件响应，判断选择了那条坐标直线
        private void XY_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Picks at the press point in the XY renderer. A hit on a horizontal half starts
            // rotation (state 4), a vertical half starts rotation (state 5), and the centre actor
            // starts a centre drag (state 3). The pick target is then made unpickable, so picks
            // during the drag land on what lies beneath the lines.
            var xyPos = xyInteractor.GetEventPosition();
            bool choiceFlag = false;
            int pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, xyRenderer);
            if (pick != 0)
            {
                if (m_Picker.GetActor() == crossLineXY.GetHorizontalLine1() ||
                    m_Picker.GetActor() == crossLineXY.GetHorizontalLine2())
                {
                    pickedLine = m_Picker.GetActor();
                    m_Picker.GetPickPosition();
                    crossLineXY.SetMoveState(4);
                    crossLineXY.SetPickable(0);
                    choiceFlag = true;
                }

                if (m_Picker.GetActor() == crossLineXY.GetVerticalLine1() ||
                    m_Picker.GetActor() == crossLineXY.GetVerticalLine2())
                {
                    pickedLine = m_Picker.GetActor();
                    m_Picker.GetPickPosition();
                    crossLineXY.SetMoveState(5);
                    crossLineXY.SetPickable(0);
                    choiceFlag = true;
                }

                // The centre actor does not set pickedLine, since a centre drag needs no reference
                // direction.
                if (m_Picker.GetActor() == crossLineXY.GetCenterActor())
                {
                    crossLineXY.SetMoveState(3);
                    crossLineXY.SetPickable(0);
                    choiceFlag = true;
                }
            }

            // A miss is forwarded according to the mode. Zoom becomes a right-button down and pan
            // a middle-button down; otherwise it is a left-button down, which
            // vtkInteractorStyleImage treats as window/level. The release handler follows the same
            // order for the button-up.
            if (!choiceFlag)
            {
                vtkInteractorStyleImage xyStyle = (vtkInteractorStyleImage) xyInteractor.GetInteractorStyle();
                if (isZoom)
                {
                    xyStyle.OnRightButtonDown();
                }
                else if (isMove)
                {
                    xyStyle.OnMiddleButtonDown();
                }
                else
                {
                    xyStyle.OnLeftButtonDown();
                }
            }

            // In this view the hidden-crosshair check runs after forwarding. A grab on a hidden
            // crosshair is therefore cancelled, and that press is not passed to the style.
            if (vCrossLineXY.GetHorizontalLine1().GetVisibility() == 0)
            {
                crossLineXY.SetMoveState(0);
                choiceFlag = false;
            }

            xzInteractor.Render();
            yzInteractor.Render();
            xyInteractor.Render();
        }

        private void XZ_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Makes the same picks and state choices as the XY press. Here the hidden-crosshair
            // check runs before forwarding, so while the visible lines are hidden the press always
            // goes to the image style.
            var xyPos = xzInteractor.GetEventPosition();
            bool choiceFlag = false;
            int pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, xzRenderer);
            if (pick != 0)
            {
                if (m_Picker.GetActor() == crossLineXZ.GetHorizontalLine1() ||
                    m_Picker.GetActor() == crossLineXZ.GetHorizontalLine2())
                {
                    pickedLine = m_Picker.GetActor();
                    crossLineXZ.SetMoveState(4);
                    crossLineXZ.SetPickable(0);
                    choiceFlag = true;
                }

                if (m_Picker.GetActor() == crossLineXZ.GetVerticalLine1() ||
                    m_Picker.GetActor() == crossLineXZ.GetVerticalLine2())
                {
                    pickedLine = m_Picker.GetActor();
                    crossLineXZ.SetMoveState(5);
                    crossLineXZ.SetPickable(0);
                    choiceFlag = true;
                }

                if (m_Picker.GetActor() == crossLineXZ.GetCenterActor())
                {
                    crossLineXZ.SetMoveState(3);
                    crossLineXZ.SetPickable(0);
                    choiceFlag = true;
                }
            }

            if (vCrossLineXZ.GetHorizontalLine1().GetVisibility() == 0)
            {
                crossLineXZ.SetMoveState(0);
                choiceFlag = false;
            }

            if (!choiceFlag)
            {
                vtkInteractorStyleImage xzStyle = (vtkInteractorStyleImage) xzInteractor.GetInteractorStyle();
                if (isZoom)
                {
                    xzStyle.OnRightButtonDown();
                }
                else if (isMove)
                {
                    xzStyle.OnMiddleButtonDown();
                }
                else
                {
                    xzStyle.OnLeftButtonDown();
                }
            }

            xzInteractor.Render();
            yzInteractor.Render();
            xyInteractor.Render();
        }

        private void YZ_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Same as the XZ press, applied to the YZ renderer and its crosshair.
            var xyPos = yzInteractor.GetEventPosition();
            bool choiceFlag = false;
            int pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, yzRenderer);
            if (pick != 0)
            {
                if (m_Picker.GetActor() == crossLineYZ.GetHorizontalLine1() ||
                    m_Picker.GetActor() == crossLineYZ.GetHorizontalLine2())
                {
                    pickedLine = m_Picker.GetActor();
                    crossLineYZ.SetMoveState(4);
                    crossLineYZ.SetPickable(0);
                    choiceFlag = true;
                }

                if (m_Picker.GetActor() == crossLineYZ.GetVerticalLine1() ||
                    m_Picker.GetActor() == crossLineYZ.GetVerticalLine2())
                {
                    pickedLine = m_Picker.GetActor();
                    crossLineYZ.SetMoveState(5);
                    crossLineYZ.SetPickable(0);
                    choiceFlag = true;
                }

                if (m_Picker.GetActor() == crossLineYZ.GetCenterActor())
                {
                    crossLineYZ.SetMoveState(3);
                    crossLineYZ.SetPickable(0);
                    choiceFlag = true;
                }
            }

            if (vCrossLineYZ.GetHorizontalLine1().GetVisibility() == 0)
            {
                crossLineYZ.SetMoveState(0);
                choiceFlag = false;
            }

            if (!choiceFlag)
            {
                vtkInteractorStyleImage yzStyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();
                if (isZoom)
                {
                    yzStyle.OnRightButtonDown();
                }
                else if (isMove)
                {
                    yzStyle.OnMiddleButtonDown();
                }
                else
                {
                    yzStyle.OnLeftButtonDown();
                }
            }

            xzInteractor.Render();
            yzInteractor.Render();
            xyInteractor.Render();
        }

        private void XY_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Both casts in this handler use vtkInteractorStyleTrackballCamera, which is the base
            // class of the vtkInteractorStyleImage used elsewhere, so they apply to the same style
            // object.
            var xyPos = xyInteractor.GetEventPosition();
            // Leaves at once when the cursor is not over a pickable prop, so neither the crosshair
            // nor the pixel readout change then. The style still gets the move.
            int pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, xyRenderer);
            if (pick == 0)
            {
                ((vtkInteractorStyleTrackballCamera) xyInteractor.GetInteractorStyle()).OnMouseMove();
                return;
            }

            // handled records whether a crosshair action ran. Only when none ran is the move
            // passed on to the style, so dragging the crosshair does not also pan, zoom or change
            // window/level.
            bool handled = false;
            double[] pos = m_Picker.GetPickPosition();
            // States 1 and 2 drag a single line. State 1 keeps the horizontal line's x, takes the
            // cursor's y and moves the YZ slice. State 2 keeps y, takes x and moves the XZ slice.
            if (crossLineXY.GetMoveState() == 1)
            {
                handled = true;
                var position = crossLineXY.GetHorizontalLine1().GetPosition();
                crossLineXY.SetPosition(position[0], pos[1], 1.0);
                vCrossLineXY.SetPosition(position[0], pos[1], 1.0);
                //联动YZ视图
                var valueY = (int) (Math.Floor(pos[1] / imageData.GetSpacing()[1]));
                // The Y index is pos[1] floored by spacing, with no origin term: pos[1] = 64.9 at
                // spacing 0.5 gives 129.
                yzView.SetSliceNumber(valueY);
                UpdateScrollBarValue?.Invoke();
                // Here the current XY slice's depth, slice × spacing[2], is used unmirrored as the
                // XZ crosshair's vertical position.
                var xySlicePos = xyView.GetSliceNumber() * imageData.GetSpacing()[2];
                crossLineXZ.SetPosition(pos[1], xySlicePos, 1.0);
                vCrossLineXZ.SetPosition(pos[1], xySlicePos, 1.0);
            }

            if (crossLineXY.GetMoveState() == 2)
            {
                handled = true;
                var position = crossLineXY.GetVerticalLine1().GetPosition();
                crossLineXY.SetPosition(pos[0], position[1], 1.0);
                vCrossLineXY.SetPosition(pos[0], position[1], 1.0);
                //联动XZ视图
                var valueX = (int) (Math.Floor(pos[0] / imageData.GetSpacing()[0]));
                xzView.SetSliceNumber(valueX);
                UpdateScrollBarValue?.Invoke();
                var xySlicePos = xyView.GetSliceNumber() * imageData.GetSpacing()[2];
                crossLineYZ.SetPosition(pos[0], xySlicePos, 1.0);
                vCrossLineYZ.SetPosition(pos[0], xySlicePos, 1.0);
            }

            // A centre drag delegates to UpdateLinePosXY, which reads the pick made at the top of
            // this handler.
            if (crossLineXY.GetMoveState() == 3)
            {
                handled = true;
                UpdateLinePosXY();
            }

            // The rotation states call the rotate methods, which also read this pick's position
            // through the shared picker.
            if (crossLineXY.GetMoveState() == 4)
            {
                RotateLineXYH();
                handled = true;
            }

            if (crossLineXY.GetMoveState() == 5)
            {
                RotateLineXYV();
                handled = true;
            }

            if (!handled)
            {
                vtkInteractorStyleTrackballCamera xyStyle =
                    (vtkInteractorStyleTrackballCamera) xyInteractor.GetInteractorStyle();
                xyStyle.OnMouseMove();
            }

            // For the pixel readout, the position is divided by the spacing of the first image
            // actor's mask reslice output. Convert.ToInt32 rounds to the nearest integer with
            // halves going to even, so 20.5 becomes 20 and 21.5 becomes 22.
            int indexX = Convert.ToInt32(pos[0] / xyView.GetImageActor(0).GetMaskReslice().GetOutput().GetSpacing()[0]);
            int indexY = Convert.ToInt32(pos[1] / xyView.GetImageActor(0).GetMaskReslice().GetOutput().GetSpacing()[1]);

            // The value is shown only when both indices fall inside the first two dimensions of
            // that output. A negative or too large index leaves the text unchanged.
            if (indexX >= 0 && indexX < xyView.GetImageActor(0).GetMaskReslice().GetOutput().GetDimensions()[0] &&
                indexY >= 0 && indexY < xyView.GetImageActor(0).GetMaskReslice().GetOutput().GetDimensions()[1])
            {
                xyView.SetPixelText(indexX, indexY,
                    xyView.GetImageActor(0).GetMaskReslice().GetOutput().GetScalarComponentAsDouble(indexX, indexY, 0,
                        0));
            }

            xyInteractor.Render();
            yzInteractor.Render();
            xzInteractor.Render();
        }

        private void XY_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Ends any crosshair action, makes the target pickable again and sends the style the
            // button-up that matches how the press was forwarded. If no crosshair action was
            // running and sync is on, the result of the forwarded drag is first copied to the
            // other two views.
            pickedLine = null;
            vtkInteractorStyleImage xyStyle = (vtkInteractorStyleImage) xyInteractor.GetInteractorStyle();
            if (crossLineXY.GetMoveState() == 0 && isSync == true)
            {
                if (isZoom)
                {
                    // Zoom sync: the other two cameras get the same parallel scale.
                    double scale = xyRenderer.GetActiveCamera().GetParallelScale();
                    yzRenderer.GetActiveCamera().SetParallelScale(scale);
                    xzRenderer.GetActiveCamera().SetParallelScale(scale);
                }
                else if (isMove)
                {
                    // Pan sync: the camera's x and y offset from the volume centre is reapplied
                    // around the other views' centres, with the y offset placed on Z. Example:
                    // centre (128, 128, 90) and a camera at x 138, y 120 give an offset of (10,
                    // −8), so XZ and YZ get x 138, y 82. Both depths come from the XY camera.
                    double[] position = xyRenderer.GetActiveCamera().GetPosition();
                    position[0] -= centerPos[0];
                    double[] focalPoint = xyRenderer.GetActiveCamera().GetFocalPoint();
                    position[1] -= centerPos[1];
                    xzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                        centerPos[2] + position[1], position[2]);
                    xzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                        centerPos[2] + position[1], focalPoint[2]);
                    xzRenderer.ResetCameraClippingRange();
                    yzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                        centerPos[2] + position[1], position[2]);
                    yzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                        centerPos[2] + position[1], focalPoint[2]);
                    yzRenderer.ResetCameraClippingRange();
                }
                else
                {
                    xzView.SetColorLevel(xyView.GetColorLevel());
                    xzView.SetColorWindow(xyView.GetColorWindow());
                    yzView.SetColorLevel(xyView.GetColorLevel());
                    yzView.SetColorWindow(xyView.GetColorWindow());
                    yzView.SetInforText(1,
                        "W/L: " + xyView.GetColorWindow().ToString("0.0") + " " +
                        xyView.GetColorLevel().ToString("0.0"));
                    xzView.SetInforText(1,
                        "W/L: " + xyView.GetColorWindow().ToString("0.0") + " " +
                        xyView.GetColorLevel().ToString("0.0"));
                }
            }

            // The state goes back to 0 even after a crosshair action, and the target becomes
            // pickable again for the next press.
            crossLineXY.SetMoveState(0);
            crossLineXY.SetPickable(1);

            xyView.SetInforText(1,
                "W/L: " + xyView.GetColorWindow().ToString("0.0") + " " + xyView.GetColorLevel().ToString("0.0"));

            // Uses the same isZoom-then-isMove order as the press, so the style gets the button-up
            // that matches its button-down as long as the flags did not change during the drag.
            if (isZoom)
            {
                xyStyle.OnRightButtonUp();
            }
            else if (isMove)
            {
                xyStyle.OnMiddleButtonUp();
            }
            else
            {
                xyStyle.OnLeftButtonUp();
            }

            xzInteractor.Render();
            yzInteractor.Render();
        }

        private void XZ_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Runs in a different order from XY_MouseMoveEvt: the pixel readout comes first. With
            // no crosshair action, the move is forwarded and the view is shown before an early
            // return. Otherwise each state updates the crosshairs and slices as the XY handler
            // does, using XZ's mirrored axes.
            var xyPos = xzInteractor.GetEventPosition();
            var pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, xzRenderer);
            if (pick == 0)
            {
                ((vtkInteractorStyleImage) xzInteractor.GetInteractorStyle()).OnMouseMove();
                return;
            }

            var pos = m_Picker.GetPickPosition();

            // Uses the same nearest-even rounding and bounds check as the XY readout, this time
            // against the XZ view's mask reslice output.
            int indexX = Convert.ToInt32(pos[0] / xzView.GetImageActor(0).GetMaskReslice().GetOutput().GetSpacing()[0]);
            int indexY = Convert.ToInt32(pos[1] / xzView.GetImageActor(0).GetMaskReslice().GetOutput().GetSpacing()[1]);

            if (indexX >= 0 && indexX < xzView.GetImageActor(0).GetMaskReslice().GetOutput().GetDimensions()[0] &&
                indexY >= 0 && indexY < xzView.GetImageActor(0).GetMaskReslice().GetOutput().GetDimensions()[1])
            {
                xzView.SetPixelText(indexX, indexY,
                    xzView.GetImageActor(0).GetMaskReslice().GetOutput().GetScalarComponentAsDouble(indexX, indexY, 0,
                        0));
            }

            if (crossLineXZ.GetMoveState() == 0)
            {
                vtkInteractorStyleImage xzStyle = (vtkInteractorStyleImage) xzInteractor.GetInteractorStyle();
                xzStyle.OnMouseMove();
                xzView.Show();
                return;
            }

            if (crossLineXZ.GetMoveState() == 1)
            {
                double[] position = crossLineXZ.GetHorizontalLine1().GetPosition();
                crossLineXZ.SetPosition(position[0], pos[1], 1.0);
                vCrossLineXZ.SetPosition(position[0], pos[1], 1.0);
                //联动XY视图
                var valueY = (int) (Math.Floor(pos[1] / imageData.GetSpacing()[2]));
                // The vertical axis is mirrored Z, so the floored index is flipped: 100 slices of
                // 2 at pos[1] = 30 give 15, then 84.
                valueY = imageData.GetDimensions()[2] - 1 - valueY;
                xyView.SetSliceNumber(valueY);
                UpdateScrollBarValue?.Invoke();
                double xzSlicePos = xzView.GetSliceNumber() * imageData.GetSpacing()[0];
                crossLineYZ.SetPosition(xzSlicePos, pos[1], 1.0);
                vCrossLineYZ.SetPosition(xzSlicePos, pos[1], 1.0);
            }

            // State 2 takes pos[0], the XZ horizontal, through spacing[0] into yzView's slice. It
            // also uses pos[0] as the XY crosshair's vertical position.
            if (crossLineXZ.GetMoveState() == 2)
            {
                double[] position = crossLineXZ.GetVerticalLine1().GetPosition();
                crossLineXZ.SetPosition(pos[0], position[1], 1.0);
                vCrossLineXZ.SetPosition(pos[0], position[1], 1.0);
                //联动YZ视图
                var valueX = (int) (Math.Floor(pos[0] / imageData.GetSpacing()[0]));
                yzView.SetSliceNumber(valueX);
                UpdateScrollBarValue?.Invoke();
                double xzSlicePos = xzView.GetSliceNumber() * imageData.GetSpacing()[0];
                crossLineXY.SetPosition(xzSlicePos, pos[0], 1.0);
                vCrossLineXY.SetPosition(xzSlicePos, pos[0], 1.0);
            }

            // States 3 to 5 delegate to the centre drag and the rotate methods, which use the pick
            // made by this handler.
            if (crossLineXZ.GetMoveState() == 3)
            {
                UpdateLinePosXZ();
            }


            if (crossLineXZ.GetMoveState() == 4)
            {
                RotateLineXZH();
            }

            if (crossLineXZ.GetMoveState() == 5)
            {
                RotateLineXZV();
            }

            xyInteractor.Render();
            yzInteractor.Render();
            xzInteractor.Render();
        }

        private void XZ_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Follows the same sequence as XY_LeftButtonReleaseEvt, with the XZ camera and
            // window/level as the source. In pan sync, the vertical offset is measured from
            // centerPos[2] and goes back onto Z for yzView but onto Y for xyView.
            pickedLine = null;
            vtkInteractorStyleImage xzStyle = (vtkInteractorStyleImage) xzInteractor.GetInteractorStyle();
            if (crossLineXZ.GetMoveState() == 0 && isSync)
            {
                if (isZoom)
                {
                    double scale = xzRenderer.GetActiveCamera().GetParallelScale();
                    yzRenderer.GetActiveCamera().SetParallelScale(scale);
                    xyRenderer.GetActiveCamera().SetParallelScale(scale);
                }
                else if (isMove)
                {
                    double[] position = xzRenderer.GetActiveCamera().GetPosition();
                    double[] focalPoint = xzRenderer.GetActiveCamera().GetFocalPoint();
                    position[0] -= centerPos[0];
                    position[1] -= centerPos[2];
                    yzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                        centerPos[2] + position[1], position[2]);
                    yzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                        centerPos[2] + position[1], focalPoint[2]);
                    yzRenderer.ResetCameraClippingRange();
                    xyRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                        centerPos[1] + position[1], position[2]);
                    xyRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                        centerPos[1] + position[1], focalPoint[2]);
                    xyRenderer.ResetCameraClippingRange();
                }
                else
                {
                    xyView.SetColorLevel(xzView.GetColorLevel());
                    xyView.SetColorWindow(xzView.GetColorWindow());
                    yzView.SetColorLevel(xzView.GetColorLevel());
                    yzView.SetColorWindow(xzView.GetColorWindow());
                    yzView.SetInforText(1,
                        "W/L: " + xzView.GetColorWindow().ToString("0.0") + " " +
                        xzView.GetColorLevel().ToString("0.0"));
                    xyView.SetInforText(1,
                        "W/L: " + xzView.GetColorWindow().ToString("0.0") + " " +
                        xzView.GetColorLevel().ToString("0.0"));
                }
            }

            xzView.SetInforText(1,
                "W/L: " + xzView.GetColorWindow().ToString("0.0") + " " + xzView.GetColorLevel().ToString("0.0"));

            crossLineXZ.SetMoveState(0);
            crossLineXZ.SetPickable(1);

            if (isZoom)
            {
                xzStyle.OnRightButtonUp();
            }
            else if (isMove)
            {
                xzStyle.OnMiddleButtonUp();
            }
            else
            {
                xzStyle.OnLeftButtonUp();
            }

            xyInteractor.Render();
            yzInteractor.Render();
        }

        private void YZ_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Works like the XZ handler, except that with no crosshair action the move is
            // forwarded without an early return, so the renders at the end still run.
            var xyPos = yzInteractor.GetEventPosition();
            int pick = m_Picker.Pick(xyPos[0], xyPos[1], 0, yzRenderer);
            if (pick == 0)
            {
                ((vtkInteractorStyleImage) yzInteractor.GetInteractorStyle()).OnMouseMove();
                return;
            }

            var pos = m_Picker.GetPickPosition();
            int indexX = Convert.ToInt32(pos[0] / yzView.GetImageActor(0).GetMaskReslice().GetOutput().GetSpacing()[0]);
            int indexY = Convert.ToInt32(pos[1] / yzView.GetImageActor(0).GetMaskReslice().GetOutput().GetSpacing()[1]);

            if (indexX >= 0 && indexX < yzView.GetImageActor(0).GetMaskReslice().GetOutput().GetDimensions()[0] &&
                indexY >= 0 && indexY < yzView.GetImageActor(0).GetMaskReslice().GetOutput().GetDimensions()[1])
            {
                yzView.SetPixelText(indexX, indexY,
                    yzView.GetImageActor(0).GetMaskReslice().GetOutput().GetScalarComponentAsDouble(indexX, indexY, 0,
                        0));
            }

            if (crossLineYZ.GetMoveState() == 0)
            {
                vtkInteractorStyleImage yzStyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();
                yzStyle.OnMouseMove();
            }

            // Horizontal drag: pos[1] lies on the mirrored Z axis and is flipped into xyView's
            // slice. The current YZ slice's Y position, unmirrored, becomes the XZ crosshair's
            // horizontal.
            if (crossLineYZ.GetMoveState() == 1)
            {
                double[] position = crossLineYZ.GetHorizontalLine1().GetPosition();
                crossLineYZ.SetPosition(position[0], pos[1], 1.0);
                vCrossLineYZ.SetPosition(position[0], pos[1], 1.0);
                var valueY = (int) (Math.Floor(pos[1] / imageData.GetSpacing()[2]));
                valueY = imageData.GetDimensions()[2] - 1 - valueY;
                xyView.SetSliceNumber(valueY);
                UpdateScrollBarValue?.Invoke();
                double yzSlicePos = yzView.GetSliceNumber() * imageData.GetSpacing()[1];
                crossLineXZ.SetPosition(yzSlicePos, pos[1], 1.0);
                vCrossLineXZ.SetPosition(yzSlicePos, pos[1], 1.0);
            }

            // Vertical drag: pos[0] is floored by the X spacing into xzView's slice. The XY
            // crosshair takes pos[0] as x and the YZ slice's Y position as y.
            if (crossLineYZ.GetMoveState() == 2)
            {
                double[] position = crossLineYZ.GetVerticalLine1().GetPosition();
                crossLineYZ.SetPosition(pos[0], position[1], 1.0);
                vCrossLineYZ.SetPosition(pos[0], position[1], 1.0);
                var valueX = (int) (Math.Floor(pos[0] / imageData.GetSpacing()[0]));
                xzView.SetSliceNumber(valueX);
                UpdateScrollBarValue?.Invoke();
                double yzSlicePos = yzView.GetSliceNumber() * imageData.GetSpacing()[1];
                crossLineXY.SetPosition(pos[0], yzSlicePos, 1.0);
                vCrossLineXY.SetPosition(pos[0], yzSlicePos, 1.0);
            }

            if (crossLineYZ.GetMoveState() == 3)
            {
                UpdateLinePosYZ();
            }

            if (crossLineYZ.GetMoveState() == 4)
            {
                RotateLineYZH();
            }

            if (crossLineYZ.GetMoveState() == 5)
            {
                RotateLineYZV();
            }

            xyInteractor.Render();
            yzInteractor.Render();
            xzInteractor.Render();
        }

        private void YZ_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Follows the same sequence as the other release handlers, with the YZ view as the
            // source. Pan sync measures the vertical offset from centerPos[2].
            pickedLine = null;

            vtkInteractorStyleImage yzStyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();

            if (crossLineYZ.GetMoveState() == 0 && isSync)
            {
                if (isZoom)
                {
                    double scale = yzRenderer.GetActiveCamera().GetParallelScale();
                    xyRenderer.GetActiveCamera().SetParallelScale(scale);
                    xzRenderer.GetActiveCamera().SetParallelScale(scale);
                }
                else if (isMove)
                {
                    double[] position = yzRenderer.GetActiveCamera().GetPosition();
                    double[] focalPoint = yzRenderer.GetActiveCamera().GetFocalPoint();
                    position[0] -= centerPos[0];
                    position[1] -= centerPos[2];
                    xzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                        centerPos[2] + position[1], position[2]);
                    xzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                        centerPos[2] + position[1], focalPoint[2]);
                    xzRenderer.ResetCameraClippingRange();
                    xyRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                        centerPos[1] + position[1], position[2]);
                    xyRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                        centerPos[1] + position[1], focalPoint[2]);
                    xyRenderer.ResetCameraClippingRange();
                }
                else
                {
                    xyView.SetColorLevel(yzView.GetColorLevel());
                    xyView.SetColorWindow(yzView.GetColorWindow());
                    xzView.SetColorLevel(yzView.GetColorLevel());
                    xzView.SetColorWindow(yzView.GetColorWindow());
                    xzView.SetInforText(1,
                        "W/L: " + yzView.GetColorWindow().ToString("0.0") + " " +
                        yzView.GetColorLevel().ToString("0.0"));
                    xyView.SetInforText(1,
                        "W/L: " + yzView.GetColorWindow().ToString("0.0") + " " +
                        yzView.GetColorLevel().ToString("0.0"));
                }
            }

            yzView.SetInforText(1,
                "W/L: " + yzView.GetColorWindow().ToString("0.0") + " " + yzView.GetColorLevel().ToString("0.0"));

            crossLineYZ.SetMoveState(0);
            crossLineYZ.SetPickable(1);

            if (isZoom)
            {
                yzStyle.OnRightButtonUp();
            }
            else if (isMove)
            {
                yzStyle.OnMiddleButtonUp();
            }
            else
            {
                yzStyle.OnLeftButtonUp();
            }

            xyInteractor.Render();
            xzInteractor.Render();
        }

        //DS按下键位切换
        private void XY_MoveForwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // A forward scroll steps xyView back one slice and raises the XZ and YZ centres by one
            // Z spacing, following their mirrored Z axis. At slice 0 it only renders. Example:
            // with spacing 2, a centre at 170 moves to 172.
            if (xyView.GetSliceNumber() == 0)
            {
                xyInteractor.Render();
                return;
            }

            xyView.PreSlice();
            double[] xzPos = crossLineXZ.GetCenterActor().GetPosition();
            double[] yzPos = crossLineYZ.GetCenterActor().GetPosition();
            crossLineXZ.SetPosition(xzPos[0], xzPos[1] + imageData.GetSpacing()[2], 1.0);
            vCrossLineXZ.SetPosition(xzPos[0], xzPos[1] + imageData.GetSpacing()[2], 1.0);
            crossLineYZ.SetPosition(yzPos[0], yzPos[1] + imageData.GetSpacing()[2], 1.0);
            vCrossLineYZ.SetPosition(yzPos[0], yzPos[1] + imageData.GetSpacing()[2], 1.0);
            xyInteractor.Render();
            xzInteractor.Render();
            yzInteractor.Render();
            UpdateScrollBarValue?.Invoke();
        }

        private void XY_MoveBackwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // A backward scroll stops at the last slice, dims[2] − 1. Otherwise it steps one slice
            // further and lowers the XZ and YZ centres by one spacing.
            if (xyView.GetSliceNumber() >= imageData.GetDimensions()[2] - 1)
            {
                xyInteractor.Render();
                return;
            }

            xyView.NextSlice();
            double[] xzPos = crossLineXZ.GetCenterActor().GetPosition();
            double[] yzPos = crossLineYZ.GetCenterActor().GetPosition();
            crossLineXZ.SetPosition(xzPos[0], xzPos[1] - imageData.GetSpacing()[2], 1.0);
            vCrossLineXZ.SetPosition(xzPos[0], xzPos[1] - imageData.GetSpacing()[2], 1.0);
            crossLineYZ.SetPosition(yzPos[0], yzPos[1] - imageData.GetSpacing()[2], 1.0);
            vCrossLineYZ.SetPosition(yzPos[0], yzPos[1] - imageData.GetSpacing()[2], 1.0);
            xyInteractor.Render();
            xzInteractor.Render();
            yzInteractor.Render();
            UpdateScrollBarValue?.Invoke();
        }

        private void XZ_MoveForwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Unless already at slice 0, steps xzView back one slice. It then takes the new X
            // position, slice × spacing[0], as the horizontal of the XY and YZ crosshairs.
            if (xzView.GetSliceNumber() <= 0)
            {
                xzInteractor.Render();
                return;
            }

            xzView.PreSlice();
            double x = xzView.GetSliceNumber() * imageData.GetSpacing()[0];
            double[] xzPos = crossLineXZ.GetCenterActor().GetPosition();
            // The XZ horizontal coordinate is mirrored back into a Y position, using dims·spacing
            // as the far end, as the centre drag does.
            crossLineXY.SetPosition(x,
                imageData.GetDimensions()[1] * imageData.GetSpacing()[1] -
                xzPos[0], 1.0);
            vCrossLineXY.SetPosition(x,
                imageData.GetDimensions()[1] * imageData.GetSpacing()[1] -
                xzPos[0], 1.0);
            crossLineYZ.SetPosition(x, xzPos[1], 1.0);
            vCrossLineYZ.SetPosition(x, xzPos[1], 1.0);
            xzInteractor.Render();
            xyInteractor.Render();
            yzInteractor.Render();
            UpdateScrollBarValue?.Invoke();
        }

        private void XZ_MoveBackwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Steps xzView forward with NextSlice. It then places the XY and YZ crosshairs from
            // whatever slice number the view reports afterwards, the same way the forward case
            // does.
            xzView.NextSlice();
            double x = xzView.GetSliceNumber() * imageData.GetSpacing()[0];
            double[] xzPos = crossLineXZ.GetCenterActor().GetPosition();
            crossLineXY.SetPosition(x,
                imageData.GetDimensions()[1] * imageData.GetSpacing()[1] -
                xzPos[0], 1.0);
            vCrossLineXY.SetPosition(x,
                imageData.GetDimensions()[1] * imageData.GetSpacing()[1] -
                xzPos[0], 1.0);
            crossLineYZ.SetPosition(x, xzPos[1], 1.0);
            vCrossLineYZ.SetPosition(x, xzPos[1], 1.0);
            xzInteractor.Render();
            xyInteractor.Render();
            yzInteractor.Render();
            UpdateScrollBarValue?.Invoke();
        }

        private void YZ_MoveForwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            yzView.NextSlice();
            // YZ slice to the mirrored XZ horizontal coordinate. Example: 512 rows, spacing 0.5,
            // slice 10 give (512 − 10)·0.5 = 251.
            double x = (imageData.GetDimensions()[1] - yzView.GetSliceNumber()) * imageData.GetSpacing()[1];
            double[] yzPos = crossLineYZ.GetCenterActor().GetPosition();
            crossLineXZ.SetPosition(x, yzPos[1], 1.0);
            vCrossLineXZ.SetPosition(x, yzPos[1], 1.0);
            // The XY crosshair's vertical is the YZ slice's Y position, unmirrored. In this view a
            // forward scroll moves to the next slice, whereas the XY and XZ views move to the
            // previous one.
            crossLineXY.SetPosition(yzPos[0], yzView.GetSliceNumber() * imageData.GetSpacing()[1], 1.0);
            vCrossLineXY.SetPosition(yzPos[0], yzView.GetSliceNumber() * imageData.GetSpacing()[1], 1.0);
            yzInteractor.Render();
            xyInteractor.Render();
            xzInteractor.Render();
            UpdateScrollBarValue?.Invoke();
        }

        private void YZ_MoveBackwardEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Steps to the previous slice and recomputes the same mirrored and unmirrored
            // positions as the forward case.
            yzView.PreSlice();
            double x = (imageData.GetDimensions()[1] - yzView.GetSliceNumber()) * imageData.GetSpacing()[1];
            double[] yzPos = crossLineYZ.GetCenterActor().GetPosition();
            crossLineXZ.SetPosition(x, yzPos[1], 1.0);
            vCrossLineXZ.SetPosition(x, yzPos[1], 1.0);
            crossLineXY.SetPosition(yzPos[0], yzView.GetSliceNumber() * imageData.GetSpacing()[1], 1.0);
            vCrossLineXY.SetPosition(yzPos[0], yzView.GetSliceNumber() * imageData.GetSpacing()[1], 1.0);
            yzInteractor.Render();
            xyInteractor.Render();
            xzInteractor.Render();
            UpdateScrollBarValue?.Invoke();
        }


        /// <summary>
        /// Attached by ViewSyncOn. The style's middle-button-up runs first, so the pan is complete
        /// before the camera is read. The offset from the volume centre is then copied to the YZ
        /// and XZ cameras, as in the left-release pan sync.
        /// </summary>
        private void XY_MiddleButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            vtkInteractorStyleImage xyStyle = (vtkInteractorStyleImage) xyInteractor.GetInteractorStyle();
            xyStyle.OnMiddleButtonUp();
            double[] position = xyRenderer.GetActiveCamera().GetPosition();
            position[0] -= centerPos[0];
            double[] focalPoint = xyRenderer.GetActiveCamera().GetFocalPoint();
            position[1] -= centerPos[1];
            yzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                centerPos[2] + position[1], position[2]);
            yzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                centerPos[2] + position[1], focalPoint[2]);
            yzRenderer.ResetCameraClippingRange();
            xzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                centerPos[2] + position[1], position[2]);
            xzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                centerPos[2] + position[1],focalPoint[2]);
            xzRenderer.ResetCameraClippingRange();
            xzInteractor.Render();
            yzInteractor.Render();
        }

        private void YZ_MiddleButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Same as the XY version with YZ as the source. Its vertical offset is measured from
            // centerPos[2] and goes back onto Y for xyView.
            vtkInteractorStyleImage yzStyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();
            yzStyle.OnMiddleButtonUp();
            double[] position = yzRenderer.GetActiveCamera().GetPosition();
            double[] focalPoint = yzRenderer.GetActiveCamera().GetFocalPoint();
            position[0] -= centerPos[0];
            position[1] -= centerPos[2];
            xzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                centerPos[2] + position[1], position[2]);
            xzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                centerPos[2] + position[1], focalPoint[2]);
            xzRenderer.ResetCameraClippingRange();

            xyRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                centerPos[1] + position[1], position[2]);
            xyRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                centerPos[1] + position[1], focalPoint[2]);
            xyRenderer.ResetCameraClippingRange();
            xyInteractor.Render();
            xzInteractor.Render();
        }

        private void XZ_MiddleButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Same as the YZ version with XZ as the source camera, copying to yzView and xyView.
            vtkInteractorStyleImage xzStyle = (vtkInteractorStyleImage) xzInteractor.GetInteractorStyle();
            xzStyle.OnMiddleButtonUp();
            double[] position = xzRenderer.GetActiveCamera().GetPosition();
            double[] focalPoint = xzRenderer.GetActiveCamera().GetFocalPoint();
            position[0] -= centerPos[0];
            position[1] -= centerPos[2];
            yzRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                centerPos[2] + position[1], position[2]);
            yzRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                centerPos[2] + position[1], focalPoint[2]);
            yzRenderer.ResetCameraClippingRange();

            xyRenderer.GetActiveCamera().SetPosition(centerPos[0] + position[0],
                centerPos[1] + position[1], position[2]);
            xyRenderer.GetActiveCamera().SetFocalPoint(centerPos[0] + position[0],
                centerPos[1] + position[1], focalPoint[2]);
            xyRenderer.ResetCameraClippingRange();
            xyInteractor.Render();
            yzInteractor.Render();
        }

        private void XY_RightButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Copies the XY camera's parallel scale, which zooming changes, to the other two views
            // and renders them. Only then is the button-up passed to the style.
            var scale = xyRenderer.GetActiveCamera().GetParallelScale();
            xzRenderer.GetActiveCamera().SetParallelScale(scale);
            yzRenderer.GetActiveCamera().SetParallelScale(scale);
            xzInteractor.Render();
            yzInteractor.Render();
            vtkInteractorStyleImage xyStyle = (vtkInteractorStyleImage) xyInteractor.GetInteractorStyle();
            xyStyle.OnRightButtonUp();
        }

        private void XZ_RightButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Copies the XZ scale to the other two views before passing on the button-up.
            var scale = xzRenderer.GetActiveCamera().GetParallelScale();
            xyRenderer.GetActiveCamera().SetParallelScale(scale);
            yzRenderer.GetActiveCamera().SetParallelScale(scale);
            xyInteractor.Render();
            yzInteractor.Render();
            vtkInteractorStyleImage xzStyle = (vtkInteractorStyleImage) xzInteractor.GetInteractorStyle();
            xzStyle.OnRightButtonUp();
        }

        private void YZ_RightButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Copies the YZ scale to the other two views before passing on the button-up.
            var scale = yzRenderer.GetActiveCamera().GetParallelScale();
            xzRenderer.GetActiveCamera().SetParallelScale(scale);
            xyRenderer.GetActiveCamera().SetParallelScale(scale);
            xzInteractor.Render();
            xyInteractor.Render();
            vtkInteractorStyleImage yzStyle = (vtkInteractorStyleImage) yzInteractor.GetInteractorStyle();
            yzStyle.OnRightButtonUp();
        }

        private void Volume_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Picks in the 3D renderer. When a volume is hit, the ball moves to that point, all
            // three slices jump to the hit voxel and the crosshairs follow.
            var xyPos = volumeView.GetInteractor().GetEventPosition();
            volumePicker.Pick(xyPos[0], xyPos[1], 0, volumeView.GetRenderer());
            if (volumePicker.GetVolume() != null)
            {
                var pos = volumePicker.GetPickPosition();
                ballActor.SetPosition(pos[0], pos[1], pos[2]);
                // Indices are position divided by spacing, rounded by Convert.ToInt32, with no
                // origin term: 10.25 at spacing 0.5 gives 20.5, which rounds to 20.
                int indexX = Convert.ToInt32(pos[0] / imageData.GetSpacing()[0]);
                int indexY = Convert.ToInt32(pos[1] / imageData.GetSpacing()[1]);
                int indexZ = Convert.ToInt32(pos[2] / imageData.GetSpacing()[2]);
                xyView.SetSliceNumber(indexZ);
                yzView.SetSliceNumber(indexY);
                xzView.SetSliceNumber(indexX);
                // dz and dy are the full Z and Y extents. The XZ crosshair is mirrored on both
                // axes and the YZ crosshair on Z only: 100 slices of 2 at z = 30 give 170.
                var dz = imageData.GetDimensions()[2] * imageData.GetSpacing()[2];
                var dy = imageData.GetDimensions()[1] * imageData.GetSpacing()[1];
                crossLineXZ.SetPosition(dy - pos[1], dz - pos[2], 1.0);
                vCrossLineXZ.SetPosition(dy - pos[1], dz - pos[2], 1.0);
                crossLineYZ.SetPosition(pos[0], dz - pos[2], 1.0);
                vCrossLineYZ.SetPosition(pos[0], dz - pos[2], 1.0);
                crossLineXY.SetPosition(pos[0], pos[1],1.0);
                vCrossLineXY.SetPosition(pos[0], pos[1], 1.0);
                xyView.Show();
                yzView.Show();
                xzView.Show();
                volumeView.Show();
                // The owner is told only after all views, the 3D one included, have been shown.
                UpdateScrollBarValue?.Invoke();
            }
        }
    }
}
