/*
 * Lets the user draw, select, reshape and move length-measurement lines on a 2D image view with
 * the mouse. A left press on the image with no line nearby starts a line with both endpoints at
 * the pick point. Mouse moves then drag the second endpoint and show the length in millimetres,
 * and release makes the line pickable and ends drawing. A press on an existing line selects it
 * instead, and moves then act on it by its pick state: endpoint drag, whole-line move or label
 * move. Each line records the slice it was drawn on, which drives per-slice visibility and lookup.
 */
using Kitware.VTK;
using System.Collections.Generic;
using System.Linq;
using Melvevan.WS.ControlLib;
namespace Melvevan.WS.Renderer
{
    public class ImageLineTool : ImageToolBase2D
    {
        /// <summary>
        /// Line under the cursor or selected by a press; cleared on release and when the cursor
        /// leaves every pickable prop.
        /// </summary>
        private LineToolActor pickedLine;

        /// <summary>
        /// Line being drawn; it is non-null only between the press that created it and the release.
        /// </summary>
        private LineToolActor newLine;

        /// <summary>
        /// Every line created, across all slices.
        /// </summary>
        private List<LineToolActor> lineList;

        /// <summary>
        /// Scratch list reused by GetToolsBySlice.
        /// </summary>
        private List<LineToolActor> sliceList;

        /// <summary>
        /// Shared picker for cursor picks in press and move events.
        /// </summary>
        private vtkPropPicker propPicker;

        public ImageLineTool() : base()
        {
            propPicker = vtkPropPicker.New();
            lineList = new List<LineToolActor>();
            sliceList = new List<LineToolActor>();
        }

        /// <summary>
        /// Lines on the image actor's current slice get line and label shown; all others are fully
        /// hidden. Handles stay hidden in both cases until ScanPointVisible finds a line near the
        /// cursor.
        /// </summary>
        public void ResetVisibleBySlice()
        {
            int count = lineList.Count();
            int slice = imageActor.GetSliceNumber();
            for (int i = 0; i < count; i++)
            {
                var one = lineList.ElementAt(i);
                if (one.GetSliceNumber() == slice)
                {
                    one.SetVisible(1);
                    one.SetTextVisible(1);
                    one.SetPointVisible(0);
                }
                else
                {
                    one.SetTextVisible(0);
                    one.SetPointVisible(0);
                    one.SetVisible(0);
                }
            }
        }

        public void UpdateText()
        {
            if (pickedLine == null) //如果没有选中的标注线 返回
                return;
            // Length is shown with one decimal and a mm suffix, so 12.345 becomes 12.3mm.
            string inforText = pickedLine.GetLength().ToString("0.0") + "mm";
            pickedLine.SetInforText(inforText);
            pickedLine.UpdateText();
        }

        /// <summary>
        /// 获取某一层的标注列表
        /// </summary>
        /// <param name="slice">层数</param>
        /// <returns></returns>
        public List<LineToolActor> GetToolsBySlice(int slice)
        {
            // The same list instance is cleared and refilled on each call, so a result kept from
            // an earlier call is overwritten.
            sliceList.Clear();
            int lineCount = lineList.Count();
            for (int i = 0; i < lineCount; i++)
            {
                var toolOne = lineList.ElementAt(i);
                if (toolOne.GetSliceNumber() == slice)
                {
                    sliceList.Add(toolOne);
                }
            }
            return sliceList;
        }

        /// <summary>
        /// Drops the drawing and selection references, lets each line clear itself, then empties
        /// the list.
        /// </summary>
        public void Clear()
        {
            sliceList.Clear();
            newLine = null;
            pickedLine = null;
            int lineCount = lineList.Count();
            for (int i = 0; i < lineCount; i++)
            {
                var lineOne = lineList.ElementAt(i);
                lineOne.Clear();
            }
            lineList.Clear();
        }

        /// <summary>
        /// The new line takes the current slice number and stays unpickable while drawn;
        /// LeftButtonReleaseEvt turns picking on.
        /// </summary>
        private void CreateLine()
        {
            newLine = new LineToolActor();
            newLine.SetSliceNumber(imageActor.GetSliceNumber());
            lineList.Add(newLine);
            newLine.SetRenderer(windowRenderer);
            newLine.InitActor();
            newLine.SetPickable(0);
            newLine.SetPointVisible(0);
            newLine.SetVisible(1);
        }

        /// <summary>
        /// Linear search returning the first line whose IsPicked accepts the prop, or null when
        /// none does.
        /// </summary>
        private LineToolActor FindActor(vtkProp3D t)
        {
            LineToolActor ret = null;

            int count = lineList.Count();

            for (int i = 0; i < count; i++)
            {
                if (lineList.ElementAt(i).IsPicked(t))
                {
                    ret = lineList.ElementAt(i);
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Shows handles only on the first visible line near the cursor and hides them on every
        /// other visible line.
        /// </summary>
        private void ScanPointVisible(double x, double y, double z)
        {
            int count = lineList.Count();
            bool found = false;

            for (int i = 0; i < count; i++)
            {
                var actorOne = lineList.ElementAt(i);
                // Only visible lines are tested, so lines on other slices never show handles.
                if (actorOne.GetVisible() != 0)
                {
                    actorOne.SetPointVisible(0);
                    if (!found && actorOne.IsNearPoint(x, y, z))
                    {
                        actorOne.SetPointVisible(1);
                        found = true;
                    }
                }
            }
        }

        /// <summary>
        /// Widens the hit area by probing around the cursor at offsets 1 to 9 pixels, in the order
        /// +y, +x, -y, -x for each offset, and returns the first pick that is not the image actor.
        /// For a click at (100, 200) the first probes are (100, 201), (101, 200), (100, 199), (99,
        /// 200), then (100, 202).
        /// </summary>
        private vtkProp3D PickActor(int x, int y)
        {
            using vtkPropPicker picker = vtkPropPicker.New();

            for (int i = 1; i < 10; i++)
            {
                picker.Pick(x, y + i, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }

                picker.Pick(x + i, y, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }

                picker.Pick(x, y - i, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }

                picker.Pick(x - i, y, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }
            }
            return null;
        }

        /// <summary>
        /// A press first drops any earlier selection. It then selects a line near the cursor or,
        /// with no line found, starts a new one; a press where the picker hits nothing does
        /// neither.
        /// </summary>
        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int[] eventPos = windowInteractor.GetEventPosition();
            int sx = eventPos[0];
            int sy = eventPos[1];

            //如果有已经选择的 还原颜色
            if (pickedLine != null)
            {
                pickedLine.SetColor(defaultColor);
                pickedLine.SetPickState(0);
                pickedLine = null;
            }

            if (propPicker.Pick(sx, sy, 0, windowRenderer) != 0)
            {
                if (propPicker.GetProp3D() != null)
                {
                    // An exact hit on a line is tried first; otherwise the pixel ring search looks
                    // for one close by.
                    pickedLine = FindActor(propPicker.GetProp3D());
                    if (pickedLine == null)
                    {
                        pickedLine = FindActor(PickActor(sx, sy));
                    }
                    if (pickedLine != null)
                    {
                        pickedLine.SetColor(selectedColor);
                        windowInteractor.Render();
                        return;
                    }
                }
                // Both endpoints start at the pick point at pointHeight, so the line has zero
                // length until the first move; the label is placed at z = 1.
                CreateLine();
                newLine.SetPoint1(propPicker.GetPickPosition()[0],
                    propPicker.GetPickPosition()[1], pointHeight);
                newLine.SetPoint2(propPicker.GetPickPosition()[0],
                    propPicker.GetPickPosition()[1], pointHeight);
                newLine.SetTextPosition(propPicker.GetPickPosition()[0],
                    propPicker.GetPickPosition()[1], 1);
            }
        }

        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            // Passes the release to the interactor style first, then finishes both the drawing and
            // the selected line, so the next move starts in hover mode.
            windowInteractor.GetInteractorStyle().OnLeftButtonUp();
            if (newLine != null)
            {
                newLine.SetPickable(1);
                newLine.SetColor(defaultColor);
                newLine.SetActorState(2);
                newLine.SetPickState(0);
                newLine = null;
            }
            if (pickedLine != null)
            {
                pickedLine.SetPickable(1);
                pickedLine.SetColor(defaultColor);
                pickedLine.SetPickState(0);
                pickedLine = null;
            }
            windowInteractor.Render();
        }

        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int[] eventPos = windowInteractor.GetEventPosition();
            int sx = eventPos[0];
            int sy = eventPos[1];

            // Any selection is released here before returning.
            if (propPicker.Pick(sx, sy, 0, windowRenderer) == 0)        //点不在Image上时
            {
                if (pickedLine != null)
                {
                    pickedLine.SetPickable(1);
                    pickedLine.SetPickState(0);
                    pickedLine.SetColor(defaultColor);
                    pickedLine = null;
                }
                return;
            }
            double[] point = propPicker.GetPickPosition();

            // Drawing takes priority over a selection: the second endpoint follows the cursor and
            // the length label is recomputed on each move.
            if (newLine != null)                    //正在画线时
            {
                newLine.SetPoint2(point[0], point[1], pointHeight);
                newLine.SetColor(selectedColor);
                newLine.UpdateActor();
                string inforText = newLine.GetLength().ToString("0.0") + "mm";
                newLine.SetInforText(inforText);
                newLine.UpdateText();
                newLine.SetLineVisible(1);
                windowInteractor.Render();
                return;
            }

            if (pickedLine != null)                 //已经选中线
            {
                if (pickedLine.GetPickState() == 1)                 //调整线长
                {
                    // GetPointState chooses the endpoint: 1 for the first, 2 for the second.
                    if (pickedLine.GetPointState() == 1)
                    {
                        pickedLine.SetPoint1(point[0], point[1], pointHeight);
                    }
                    if (pickedLine.GetPointState() == 2)
                    {
                        pickedLine.SetPoint2(point[0], point[1], pointHeight);
                    }
                    pickedLine.UpdateActor();
                    UpdateText();
                    windowInteractor.Render();
                    return;
                }

                if (pickedLine.GetPickState() == 2)                 //移动线体
                {
                    // The move is a world-space delta between the previous and current event
                    // positions, each picked separately. If the previous position hits nothing the
                    // line stays put for this event; z never changes.
                    int[] lastEventPos = windowInteractor.GetLastEventPosition();
                    int lx = lastEventPos[0];
                    int ly = lastEventPos[1];
                    using vtkPropPicker lastPicker = vtkPropPicker.New();
                    if (lastPicker.Pick(lx, ly, 0, windowRenderer) != 0)
                    {
                        double[] lastWorldPos = lastPicker.GetPickPosition();
                        pickedLine.MoveActor(point[0] - lastWorldPos[0], point[1] - lastWorldPos[1], 0);
                    }
                    windowInteractor.Render();
                    return;
                }

                if (pickedLine.GetPickState() == 3)                 //移动text
                {
                    pickedLine.SetTextPosition(point[0], point[1], 1);
                    windowInteractor.Render();
                    return;
                }

                // Pick state 0 is plain hover: the old highlight is cleared, and the line under
                // the cursor is found again by exact pick only, without the pixel ring search.
                pickedLine.SetColor(defaultColor);
            }
            pickedLine = FindActor(propPicker.GetProp3D());
            if (pickedLine != null)
            {
                pickedLine.SetPickState(0);
                pickedLine.SetColor(selectedColor);
            }
            // z is passed as 0 to the near-point test.
            ScanPointVisible(point[0], point[1], 0);
            windowInteractor.Render();
        }
    }
}
