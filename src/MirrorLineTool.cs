/*
 * Draws and edits a single mirror line on a 2D image and passes its endpoints to the UI. Each line
 * is a pair: the visible MirrorLine and a nearly transparent BackMirrorLine with the same
 * endpoints. FindMirrorlineActor matches only back lines, so grabbing the back line drives both. A
 * press on the image starts a line, moves stretch its second endpoint, and release either discards
 * a line shorter than 3 or hands NewPoint to UpdateLinePoints. Later presses drag the body or an
 * endpoint, and InitMirrorLine builds a finished line from given coordinates.
 */
namespace Melvevan.WS.Renderer
{
    using Kitware.VTK;
    using Melvevan.WS.ControlLib;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class MirrorLineTool : ImageToolBase2D
    {
        private vtkPropPicker m_Picker;
        /// <summary>
        /// Each list holds at most one line. Lines are added only in CreateMirrorLine, which runs
        /// right after Clear or when MirrorLine is null.
        /// </summary>
        private List<MirrorLineActor> MirrorLineList;
        private List<MirrorLineActor> BackMirrorLineList;
        private MirrorLineActor MirrorLine;
        private MirrorLineActor BackMirrorLine;
        /// <summary>
        /// Back line found by hover or press; since only back lines are searched, it is
        /// BackMirrorLine or null.
        /// </summary>
        private MirrorLineActor PickMirrorLine;

        //当镜像线绘制完毕后，将两点信息传出
        public Action<int[]> UpdateLinePoints;
        /// <summary>
        /// GetMirrorLinePoint and UpdateLinePoints hand out this same instance, which later moves
        /// overwrite.
        /// </summary>
        private int[] NewPoint = new int[4];//镜像线两点信息(x1,y1,x2,y2),将NewPoint给到UI界面

        public MirrorLineTool()
        {
            MirrorLineList = new List<MirrorLineActor>();
            BackMirrorLineList = new List<MirrorLineActor>();
            m_Picker = vtkPropPicker.New();
        }

        //镜像线隐藏及显示
        public void SetMirrorLineShow(bool b)
        {
            // Only the visible line is toggled, and nothing happens when no line exists.
            if (b)
            {
                if (MirrorLine != null)
                {
                    MirrorLine.SetVisible(1);
                }
            }
            else
            {
                if (MirrorLine != null)
                {
                    MirrorLine.SetVisible(0);
                }
            }
        }

        //镜像线绘制后获取线段与Y轴垂线的夹角
        public double ResetImageAngle()
        {
            // angle2 is pi/2, so the result is 90 minus the line's angle in degrees, minus 180.
            // Examples: (0,0)-(10,10) gives -135, (0,0)-(10,0) gives -90, and (0,0)-(0,10) gives
            // -180.
            var angle1 = Math.Atan2(NewPoint[3] - NewPoint[1], NewPoint[2] - NewPoint[0]);
            var angle2 = Math.Atan2(1, 0);
            return (180 * (angle2 - angle1) / Math.PI) - 180;
        }

        //设置左右镜像的线段Transform的值
        public void SetUserTransform(vtkLinearTransform trans)
        {
            // Needs an existing pair, since both fields are null after Clear. Sharing one
            // transform keeps the back line over the visible one.
            MirrorLine.SetUserTransform(trans);
            BackMirrorLine.SetUserTransform(trans);
        }

        //获取镜像线的线段信息
        public int[] GetMirrorLinePoint()
        {
            return NewPoint;
        }

        //初始化镜像线段
        public void InitMirrorLine(double[] point)
        {
            // x values scale by the x spacing and y values by the y spacing, truncated to int. For
            // example, (100, 50, 200, 50) with spacing 0.5 gives (50, 25, 100, 25).
            NewPoint[0] = (int)(point[0] * imageData.GetSpacing()[0]);
            NewPoint[1] = (int)(point[1] * imageData.GetSpacing()[1]);
            NewPoint[2] = (int)(point[2] * imageData.GetSpacing()[0]);
            NewPoint[3] = (int)(point[3] * imageData.GetSpacing()[1]);

            // CreateMirrorLine replaces the current pair, so an earlier pair first leaves the
            // renderer and the lists.
            Clear();
            CreateMirrorLine();
            // The pair is marked finished (lineState 1) and pickable, so it can be dragged without
            // a drawing step.
            MirrorLine.SetPoint1(NewPoint[0], NewPoint[1], actorHeight);
            MirrorLine.SetPoint2(NewPoint[2], NewPoint[3], actorHeight);
            MirrorLine.SetColor(1, 0, 0);
            MirrorLine.UpdateLine();
            MirrorLine.SetPickable(1);
            MirrorLine.lineState = 1;

            BackMirrorLine.SetPoint1(NewPoint[0], NewPoint[1], actorHeight);
            BackMirrorLine.SetPoint2(NewPoint[2], NewPoint[3], actorHeight);
            BackMirrorLine.SetOpacity(0.01);
            BackMirrorLine.UpdateLine();
            BackMirrorLine.SetPickable(1);
            BackMirrorLine.lineState = 1;
        }

        /// <summary>
        /// Registers each line's body and two endpoint actors with the renderer; Clear removes the
        /// same three actors.
        /// </summary>
        private void CreateMirrorLine()
        {
            MirrorLine = new MirrorLineActor();
            MirrorLineList.Add(MirrorLine);
            MirrorLine.SetRenderer(windowRenderer);
            MirrorLine.InitActor();
            windowRenderer.AddActor(MirrorLine.GetMirrorLineActor());
            windowRenderer.AddActor(MirrorLine.GetPoint1());
            windowRenderer.AddActor(MirrorLine.GetPoint2());

            //BackMirrorLine
            BackMirrorLine = new MirrorLineActor();
            BackMirrorLineList.Add(BackMirrorLine);
            BackMirrorLine.SetRenderer(windowRenderer);
            BackMirrorLine.InitActor();
            windowRenderer.AddActor(BackMirrorLine.GetMirrorLineActor());
            windowRenderer.AddActor(BackMirrorLine.GetPoint1());
            windowRenderer.AddActor(BackMirrorLine.GetPoint2());
        }

        /// <summary>
        /// Takes the line pair out of the renderer and the lists and drops the picked line.
        /// </summary>
        private void Clear()
        {
            foreach (MirrorLineActor line in MirrorLineList.Concat(BackMirrorLineList))
            {
                windowRenderer.RemoveActor(line.GetMirrorLineActor());
                windowRenderer.RemoveActor(line.GetPoint1());
                windowRenderer.RemoveActor(line.GetPoint2());
            }
            MirrorLineList.Clear();
            BackMirrorLineList.Clear();
            PickMirrorLine = null;
            MirrorLine = null;
            BackMirrorLine = null;
        }

        //根据选取取的对象确定哪个线段实例
        private MirrorLineActor FindMirrorlineActor(vtkActor actor)
        {
            // The first back line whose body, endpoint 1 or endpoint 2 is the actor is returned
            // with moveState 0, 2 or 3, telling MouseMoveEvt what to drag. Otherwise returns null
            // and leaves moveState as it was.
            MirrorLineActor result = null;
            int backMirrorlineCount = BackMirrorLineList.Count();
            MirrorLineActor backMirrorline = null;
            for (int i = 0; i < backMirrorlineCount; i++)
            {
                backMirrorline = BackMirrorLineList.ElementAt(i);
                if (backMirrorline.GetMirrorLineActor() == actor)
                {
                    result = backMirrorline;
                    result.moveState = 0;
                    break;
                }
                else if (backMirrorline.GetPoint1() == actor)
                {
                    result = backMirrorline;
                    result.moveState = 2;
                    break;
                }
                else if (backMirrorline.GetPoint2() == actor)
                {
                    result = backMirrorline;
                    result.moveState = 3;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// A hit on the back line starts a drag: both lines enter lineState 2 and store the press
        /// position as TransPos1, the base for a body move. Otherwise a line starting and ending at
        /// the press point is created only when none exists, so pressing beside an existing line
        /// changes nothing.
        /// </summary>
        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int[] point = windowInteractor.GetEventPosition();
            if (PickMirrorLine != null)
            {
                PickMirrorLine.SetColor(0, 1, 0);
                MirrorLine.SetColor(0, 1, 0);
                PickMirrorLine.lineState = 1;
                PickMirrorLine = null;
            }

            if (m_Picker.Pick(point[0], point[1], 0, windowRenderer) != 0)//Picked
            {
                if (m_Picker.GetActor() != null)//选取到物体
                {
                    PickMirrorLine = FindMirrorlineActor(m_Picker.GetActor());
                    if (PickMirrorLine != null)
                    {
                        PickMirrorLine.SetColor(0, 1, 0);
                        MirrorLine.SetColor(0, 1, 0);
                        PickMirrorLine.lineState = 2;
                        MirrorLine.lineState = 2;
                        PickMirrorLine.SetTransPos1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1]);
                        MirrorLine.SetTransPos1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1]);

                        ((vtkInteractorStyleTrackballCamera)windowInteractor.GetInteractorStyle()).OnLeftButtonUp();
                        windowInteractor.Render();
                        return;//for drag
                    }
                }
                if (MirrorLine == null)
                {
                    //创建一条线段
                    CreateMirrorLine();
                    //设置镜像线段起始点
                    MirrorLine.SetPoint1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                    MirrorLine.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);

                    BackMirrorLine.SetPoint1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                    BackMirrorLine.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                }

                //覆盖Pan事件，否则拉线段时会移动图像窗口
                ((vtkInteractorStyleTrackballCamera)windowInteractor.GetInteractorStyle()).OnLeftButtonUp();
                windowInteractor.Render();
            }

        }

        //鼠标移动过程中
        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Three cases: dragging a picked line (lineState 2), drawing a new line (lineState 0),
            // or hover.
            int[] point = windowInteractor.GetEventPosition();

            if (m_Picker.Pick(point[0], point[1], 0, windowRenderer) != 0)
            {
                // Highlight and handles are dropped on every move; the hover branch restores them
                // while the cursor stays on the line.
                if (PickMirrorLine != null)
                {
                    PickMirrorLine.SetColor(1, 0, 0);
                    MirrorLine.SetColor(1, 0, 0);
                    PickMirrorLine.SetPointVisible(0);
                }
                //拖动线段，最后触发线段端点
                if (PickMirrorLine != null && PickMirrorLine.lineState == 2)
                {
                    // moveState 0 moves the body by the offset from TransPos1 to the cursor, while
                    // 2 and 3 move one endpoint. Both lines get the same call, so they stay
                    // together.
                    if (PickMirrorLine.moveState == 0)
                    {
                        double[] pos2 = new double[2] { m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1] };
                        PickMirrorLine.SetTransPos2(pos2[0], pos2[1]);
                        MirrorLine.SetTransPos2(pos2[0], pos2[1]);
                        PickMirrorLine.UpdatePos();
                        MirrorLine.UpdatePos();
                    }
                    if (PickMirrorLine.moveState == 2)
                    {

                        PickMirrorLine.MovePoint1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                        MirrorLine.MovePoint1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);

                    }
                    if (PickMirrorLine.moveState == 3)
                    {

                        PickMirrorLine.MovePoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                        MirrorLine.MovePoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                    }

                    // NewPoint is refreshed from the back line after every drag step.
                    NewPoint[0] = PickMirrorLine.GetPoint_start()[0];
                    NewPoint[1] = PickMirrorLine.GetPoint_start()[1];
                    NewPoint[2] = PickMirrorLine.GetPoint_end()[0];
                    NewPoint[3] = PickMirrorLine.GetPoint_end()[1];

                    windowInteractor.Render();
                    return;
                }
                //绘制镜像线
                else if (MirrorLine != null && MirrorLine.lineState == 0)
                {
                    // While drawing, endpoint 2 of both lines follows the cursor. The back line
                    // gets width 10 at opacity 0.01, a wide, almost invisible band around the
                    // visible line.
                    MirrorLine.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                    MirrorLine.UpdateLine();
                    MirrorLine.SetColor(0, 1, 0);

                    BackMirrorLine.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                    BackMirrorLine.SetLineWidth(10);
                    BackMirrorLine.SetOpacity(0.01);
                    BackMirrorLine.UpdateLine();

                    NewPoint[0] = MirrorLine.GetPoint_start()[0];
                    NewPoint[1] = MirrorLine.GetPoint_start()[1];
                    NewPoint[2] = MirrorLine.GetPoint_end()[0];
                    NewPoint[3] = MirrorLine.GetPoint_end()[1];
                    windowInteractor.Render();
                    return;
                }
                else
                {
                    // Hover makes the back line under the cursor PickMirrorLine, turns the visible
                    // line green and shows its endpoint handles.
                    if (m_Picker.GetActor() != null)//选取到物体
                    {
                        PickMirrorLine = FindMirrorlineActor(m_Picker.GetActor());
                        if (PickMirrorLine != null)
                        {
                            MirrorLine.SetColor(0, 1, 0);
                            PickMirrorLine.SetPointVisible(1);
                            windowInteractor.Render();
                        }
                    }
                }
            }
            windowInteractor.Render();
        }

        //鼠标左键释放
        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Whenever a line exists this branch returns, so the reset below and the style's
            // button-up run only when none exists. PickMirrorLine can only be BackMirrorLine, so
            // setting lineState 1 here also ends a drag.
            if (MirrorLine != null)
            {
                MirrorLine.SetPickable(1);
                MirrorLine.lineState = 1;
                BackMirrorLine.SetPickable(1);
                BackMirrorLine.lineState = 1;

                // Length is truncated from the integer points. For example, (10,10)-(12,11) gives
                // sqrt(5) = 2.23, so 2, and Clear discards the line, letting the next press draw a
                // new one.
                int dis = (int)Math.Sqrt((NewPoint[0] - NewPoint[2]) * (NewPoint[0] - NewPoint[2]) + (NewPoint[1] - NewPoint[3]) * (NewPoint[1] - NewPoint[3]));
                //当鼠标左键放开绘制了过短的线段时，清除之前的镜像线操作
                if (dis < 3)
                {
                    Clear();
                    return;
                }

                //将绘制的镜像线两点信息传递出去
                UpdateLinePoints(NewPoint);
                return;
            }
            else if (PickMirrorLine != null)
            {
                PickMirrorLine.SetColor(1, 0, 0);
                MirrorLine.SetColor(1, 0, 0);
                PickMirrorLine.lineState = 1;
                PickMirrorLine.moveState = 0;
                PickMirrorLine = null;
            }
            ((vtkInteractorStyleTrackballCamera)windowInteractor.GetInteractorStyle()).OnLeftButtonUp();
        }
    }
}
