/*
 * Lets the user draw, select and edit Cobb angle annotations on a 2D image view by handling
 * left-button press, release and mouse-move events. A new tool is built over three clicks as its
 * actor state goes 1, 2, 3, and mouse moves between clicks drag the next point. Releasing the
 * button after state 3 ends drawing. When nothing is being drawn, hovering over or clicking an
 * existing tool makes it pickedAngle, and mouse moves then edit one point, the whole tool or its
 * label, depending on its pick and point states. m_CobbAngle, pickedAngle and the shared point
 * array carry state from one event to the next, and every tool created here goes into angleList
 * tagged with the slice it was drawn on.
 */
using Kitware.VTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvevan.WS.Renderer
{
    public class CobbAngleTool : ImageToolBase2D
    {
        /// <summary>
        /// 选点
        /// </summary>
        private vtkPropPicker m_Picker;

        /// <summary>
        /// 工具集
        /// </summary>
        private List<CobbAngleToolActor> angleList;

        /// <summary>
        /// Reused result buffer for GetToolsBySlice; every call clears and refills this same
        /// instance.
        /// </summary>
        private List<CobbAngleToolActor> sliceList;

        /// <summary>
        /// 当前工具
        /// </summary>
        private CobbAngleToolActor m_CobbAngle;

        /// <summary>
        /// 当前选中的工具
        /// </summary>
        private CobbAngleToolActor pickedAngle;

        /// <summary>
        /// Value from GetCenterPoint1AndPointCenter, saved at the second click or after each point
        /// drag and passed to CalculateAndSetPoint3 so point3 can be recomputed as the other points
        /// move.
        /// </summary>
        private double[] point = new double[3];

        /// <summary>
        /// 输入点1和2，返回L1上与点L2对称的点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="linepara"></param>
        /// <returns></returns>
        public delegate double[] GetMirrorPoint(double x, double y, double[] linepara);
        public event GetMirrorPoint GetPoint;

        /// <summary>
        /// The picker and both lists exist from construction, so the event handlers never find them
        /// null.
        /// </summary>
        public CobbAngleTool()
        {
            m_Picker = vtkPropPicker.New();
            angleList = new List<CobbAngleToolActor>();
            sliceList = new List<CobbAngleToolActor>();
        }

        /// <summary>
        /// Shows the tools whose slice matches the image actor's current slice and hides the rest
        /// along with their edit points; tools on the current slice keep whatever point visibility
        /// they already had.
        /// </summary>
        public void ResetVisibleBySlice()
        {
            int anglecount = angleList.Count();
            if (anglecount == 0)
            {
                return;
            }
            for (int i = 0; i < anglecount; i++)
            {
                CobbAngleToolActor angle = angleList.ElementAt(i);
                if (angle.GetSliceNumber() == imageActor.GetSliceNumber())
                {
                    angle.SetAngleVisible(1);
                }
                else
                {
                    angle.SetAngleVisible(0);
                    angle.SetPointVisible(0);
                }
            }
        }

        /// <summary>
        /// Refreshes the label of the selected tool only and does nothing when none is selected;
        /// the angle is formatted with one decimal, so 23.46 is shown as "23.5".
        /// </summary>
        public void UpdateText()
        {
            if (pickedAngle == null)
            {
                return;
            }
            string angle = pickedAngle.GetAngle().ToString("0.0");
            pickedAngle.SetInforText(angle);
            pickedAngle.UpdateText();
        }

        /// <summary>
        /// Filters angleList by slice number, keeping insertion order; the returned list is the
        /// shared sliceList, so a later call overwrites what an earlier caller holds, and it must
        /// be copied if it has to outlive the next call.
        /// </summary>
        public List<CobbAngleToolActor> GetToolsBySlice(int slice)
        {
            sliceList.Clear();
            int anglecount = angleList.Count();
            for (int i = 0; i < anglecount; i++)
            {
                CobbAngleToolActor angle = angleList.ElementAt(i);
                if (angle.GetSliceNumber() == slice)
                {
                    sliceList.Add(angle);
                }
            }
            return sliceList;
        }

        /// <summary>
        /// Each actor clears itself before the list is emptied.
        /// </summary>
        public void Clear()
        {
            // The drawing and selection references are dropped first, so later mouse events find
            // no tool in progress or selected.
            m_CobbAngle = null;
            pickedAngle = null;
            int count = angleList.Count();
            for (int i = 0; i < count; i++)
            {
                angleList.ElementAt(i).Clear();
            }
            angleList.Clear();
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes made by callers affect what
        /// ResetVisibleBySlice, GetToolsBySlice and picking see.
        /// </summary>
        public List<CobbAngleToolActor> GetList()
        {
            return angleList;
        }

        /// <summary>
        /// Registers the new tool in angleList before its geometry is set, so picking can find it
        /// from the moment it exists; it starts on the current slice with hidden edit points, the
        /// default colour and a visible angle.
        /// </summary>
        private void CreateCobbAngle()
        {
            m_CobbAngle = new CobbAngleToolActor();
            angleList.Add(m_CobbAngle);
            m_CobbAngle.SetSliceNumber(imageActor.GetSliceNumber());
            m_CobbAngle.SetRenderer(windowRenderer);
            m_CobbAngle.InitActor();
            m_CobbAngle.SetPointVisible(0);                              //设置是否选中点可见
            m_CobbAngle.SetColor(defaultColor[0], defaultColor[1], defaultColor[2]);
            m_CobbAngle.SetAngleVisible(1);                              //设置角度可见
        }

        /// <summary>
        /// 判断选中的角度工具
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private CobbAngleToolActor FindAngleActor(vtkProp3D t)
        {
            // Returns the first tool in angleList whose IsPicked accepts the prop, or null when
            // none does.
            CobbAngleToolActor angleActor = null;
            int count = angleList.Count();
            for (int i = 0; i < count; i++)
            {
                if (angleList.ElementAt(i).IsPicked(t))
                {
                    angleActor = angleList.ElementAt(i);
                    break;
                }
            }
            return angleActor;
        }

        /// <summary>
        /// Drives drawing from the current tool's actor state; a click that hits no prop does
        /// nothing at all.
        /// </summary>
        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int[] clickPos = windowInteractor.GetEventPosition();
            if (m_Picker.Pick(clickPos[0], clickPos[1], 0, windowRenderer) != 0)
            {
                // Second click: fixes the centre, saves the reference point used later to
                // recompute point3, and moves on to state 2.
                if (m_CobbAngle != null && m_CobbAngle.GetActorState() == 1)
                {
                    m_CobbAngle.SetCenter(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], pointHeight);
                    point = m_CobbAngle.GetCenterPoint1AndPointCenter();
                    m_CobbAngle.SetActorState(2);
                    m_CobbAngle.UpdateCobbAngle();
                    windowInteractor.Render();
                }
                else if (m_CobbAngle != null && m_CobbAngle.GetActorState() == 2)
                {
                    // Third click fixes point2 and completes the tool in state 3; the label
                    // becomes visible, and the release handler finishes the tool.
                    m_CobbAngle.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], pointHeight);
                    m_CobbAngle.SetActorState(3);
                    m_CobbAngle.UpdateCobbAngle();
                    m_CobbAngle.SetTextVisible(1);
                    windowInteractor.Render();
                    return;
                }
                else
                {
                    // With no tool being drawn, a click on an existing tool selects it instead of
                    // starting a new one.
                    if (m_Picker.GetProp3D() != null)
                    {
                        pickedAngle = FindAngleActor(m_Picker.GetProp3D());
                        if (pickedAngle != null)
                        {
                            // The selected tool stays highlighted and unpickable until
                            // LeftButtonReleaseEvt restores its default colour and pickability.
                            pickedAngle.SetColor(selectedColor[0], selectedColor[1], selectedColor[2]);//选中时颜色发生改变
                            pickedAngle.SetPickable(0);          //设置工具不可选
                            windowInteractor.Render();
                            return;
                        }
                    }
                    // First click on an empty spot: all three points, the centre and the label
                    // start at the click, so the tool is degenerate until the mouse moves; state 1
                    // means the next click places the centre.
                    CreateCobbAngle();
                    m_CobbAngle.SetPoint1(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], pointHeight);
                    m_CobbAngle.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], pointHeight);
                    m_CobbAngle.SetPoint3(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], pointHeight);
                    m_CobbAngle.SetCenter(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], pointHeight);
                    m_CobbAngle.SetTextPosition(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], actorHeight);
                    m_CobbAngle.SetActorState(1);
                    m_CobbAngle.UpdateCobbAngle();
                    windowInteractor.Render();
                }
            }

        }

        /// <summary>
        /// Release ends both drawing and editing. A finished tool (state 3) loses its drawing
        /// reference, and any selected tool goes back to the default colour, hidden points and
        /// pickable. Tools in state 1 or 2 are left alone, so drawing continues across clicks.
        /// </summary>
        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            //弹起时终止绘图和拾取工作
            if (m_CobbAngle != null && m_CobbAngle.GetActorState() == 3)
            {
                m_CobbAngle.SetPickState(0);
                m_CobbAngle.SetColor(defaultColor[0], defaultColor[1], defaultColor[2]);
                m_CobbAngle.SetPointState(0);
                m_CobbAngle = null;
            }
            if (pickedAngle != null)
            {
                pickedAngle.SetPickState(0);
                pickedAngle.SetPointState(0);
                pickedAngle.SetColor(defaultColor[0], defaultColor[1], defaultColor[2]);
                pickedAngle.SetPointVisible(0);      //设置点不可见
                pickedAngle.SetPickable(1);          //设置工具可选
                pickedAngle = null;
            }
            windowInteractor.Render();
            // Forwards the release to the interactor style so that its own button-up handling
            // still runs.
            windowInteractor.GetInteractorStyle().OnLeftButtonUp();
        }

        /// <summary>
        /// A missed pick ignores the move entirely, so dragging off the image leaves the tool where
        /// it is.
        /// </summary>
        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int[] clickPos = windowInteractor.GetEventPosition();
            if (m_Picker.Pick(clickPos[0], clickPos[1], 0, windowRenderer) == 0)
            {
                return;
            }

            double[] pickPos = m_Picker.GetPickPosition();

            if (pickedAngle != null)//移动整个图形
            {
                // Pick state 1 edits one point chosen by the point state (1 for point1, 2 for
                // point2, 4 for the centre); after that, point3 is recomputed from the refreshed
                // reference point, and the angle and label are updated.
                if (pickedAngle.GetPickState() == 1)
                {
                    if (pickedAngle.GetPointState() == 1)  //移动point1
                    {
                        pickedAngle.SetPoint1(pickPos[0], pickPos[1], pointHeight);
                        point = pickedAngle.GetCenterPoint1AndPointCenter();
                        pickedAngle.CalculateAndSetPoint3(point);
                    }
                    if (pickedAngle.GetPointState() == 2)//移动point2
                    {
                        pickedAngle.SetPoint2(pickPos[0], pickPos[1], pointHeight);
                        point = pickedAngle.GetCenterPoint1AndPointCenter();
                        pickedAngle.CalculateAndSetPoint3(point);
                    }
                    if (pickedAngle.GetPointState() == 4) //移动中心点
                    {
                        pickedAngle.SetCenter(pickPos[0], pickPos[1], pointHeight);

                        point = pickedAngle.GetCenterPoint1AndPointCenter();
                        pickedAngle.CalculateAndSetPoint3(point);
                    }
                    pickedAngle.UpdateCobbAngle();
                    UpdateText();
                    windowInteractor.Render();
                    return;
                }
                else if (pickedAngle.GetPickState() == 2)//移动angle
                {
                    using vtkPropPicker lastPicker = vtkPropPicker.New();
                    // Translates the tool by the world-space difference between the picks at the
                    // previous and current event positions; for example, last (10,4) and now
                    // (12,5) move it by (2,1). If the previous position picks nothing, this move
                    // is skipped.
                    int[] lastMousePos = windowInteractor.GetLastEventPosition();
                    if (lastPicker.Pick(lastMousePos[0], lastMousePos[1], 0, windowRenderer) != 0)
                    {
                        double[] lastPickPos = lastPicker.GetPickPosition();

                        pickedAngle.MoveActor(pickPos[0] - lastPickPos[0], pickPos[1] - lastPickPos[1], actorHeight);
                    }
                }
                else if (pickedAngle.GetPickState() == 3) //移动text
                {
                    // The label follows the pointer, placed at actorHeight.
                    pickedAngle.SetTextPosition(pickPos[0], pickPos[1], actorHeight);
                }
                // Pick state 0, which the hover branch sets, falls through to a plain render.
                windowInteractor.Render();
            }
            else
            {
                if (m_CobbAngle != null)//正在绘制的线段
                {
                    // In state 1, the centre, point2 and point3 all follow the pointer, using the
                    // picked z rather than pointHeight.
                    if (m_CobbAngle.GetActorState() == 1)
                    {
                        m_CobbAngle.SetCenter(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                        m_CobbAngle.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                        m_CobbAngle.SetPoint3(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                        m_CobbAngle.UpdateCobbAngle();

                    }
                    // This check comes after the state-1 block, so it runs only after the second
                    // click has set state 2; point2 follows the pointer, point3 is derived from
                    // the point saved at that click, and the angle label updates live.
                    if (m_CobbAngle.GetActorState() == 2)
                    {
                        m_CobbAngle.SetPoint2(m_Picker.GetPickPosition()[0], m_Picker.GetPickPosition()[1], m_Picker.GetPickPosition()[2]);
                        m_CobbAngle.CalculateAndSetPoint3(point);
                        m_CobbAngle.UpdateCobbAngle();
                        string angle = m_CobbAngle.GetAngle().ToString("0.0");
                        m_CobbAngle.SetInforText(angle);
                        m_CobbAngle.UpdateText();

                    }
                    windowInteractor.Render();
                    return;
                }

                // Hovering with nothing drawn or selected: a tool under the pointer becomes
                // pickedAngle and shows its points, with both states reset to 0 so it is
                // highlighted but not yet editable.
                pickedAngle = FindAngleActor(m_Picker.GetProp3D());
                if (pickedAngle != null)
                {
                    pickedAngle.SetPointVisible(1);
                    pickedAngle.SetColor(selectedColor[0], selectedColor[1], selectedColor[2]);
                    pickedAngle.SetPickState(0);  //显示三角形三个点，不可移动
                    pickedAngle.SetPointState(0);  //显示三角形三个点，不可移动
                }
                windowInteractor.Render();
            }

        }
    }
}
