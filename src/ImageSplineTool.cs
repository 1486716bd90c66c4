/*
 * Lets the user draw freehand length measurements on a 2D image slice and then select, drag or
 * relabel them with the mouse. A left press either selects a SplineToolActor found under the
 * cursor by the prop picker or starts a new one tagged with the current slice. Each mouse move
 * while drawing appends the picked point to the new line and refreshes its length label in mm;
 * moves over a selected line translate it or its label, depending on the pick state the line
 * reports. Release finishes the line and makes it pickable, and lineList drives per-slice
 * visibility and clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class ImageSplineTool : ImageToolBase2D
    {
        /// <summary>
        /// Line highlighted under the cursor or selected by the last press; every release sets it
        /// back to null.
        /// </summary>
        private SplineToolActor pickedLine = null;
        /// <summary>
        /// Line being drawn between a press and the following release; while it is non-null,
        /// MouseMoveEvt appends points instead of hover-picking.
        /// </summary>
        private SplineToolActor newLine = null;
        private List<SplineToolActor> lineList;
        /// <summary>
        /// One picker is shared by all handlers, and each handler reads its pick position or prop
        /// right after calling Pick.
        /// </summary>
        private vtkPropPicker propPicker;
        private List<SplineToolActor> sliceList;

        public ImageSplineTool()
        {
            propPicker = vtkPropPicker.New();

            lineList = new List<SplineToolActor>();
            sliceList = new List<SplineToolActor>();
        }

        /// <summary>
        /// Rebuilds the selected line's label as its length with one decimal plus "mm", e.g. a
        /// length of 12.345 gives "12.3mm"; with no selection it does nothing.
        /// </summary>
        public void UpdateText()
        {
            if (pickedLine == null) return;

            string inforText = pickedLine.GetLength().ToString("0.0") + "mm";
            pickedLine.SetInforText(inforText);
            pickedLine.UpdateText();
        }

        /// <summary>
        /// Each line removes its own actors through its Clear before the list is emptied, and both
        /// references are dropped so later mouse events do not reach removed lines.
        /// </summary>
        public void Clear()
        {
            sliceList.Clear();
            newLine = null;
            pickedLine = null;

            int number = lineList.Count();

            for(int i = 0; i < number; i++)
            {
                lineList.ElementAt(i).Clear();
            }
            lineList.Clear();
        }

        /// <summary>
        /// Shows geometry and label for lines whose stored slice number equals the reslice's
        /// current slice and hides all others; call it after the displayed slice changes.
        /// </summary>
        public void ResetVisibleBySlice()
        {
            int number = lineList.Count();
            int sliceNumber = imageActor.GetSliceNumber();

            for(int i = 0; i < number; i++)
            {
                SplineToolActor actor = lineList.ElementAt(i);

                if(actor.GetSliceNumber() == sliceNumber)
                {
                    actor.SetVisible(1);
                    actor.SetTextVisible(1);
                }
                else
                {
                    actor.SetTextVisible(0);
                    actor.SetVisible(0);
                }
            }
        }

        /// <summary>
        /// The slice number stored here is what ResetVisibleBySlice filters on. The line stays
        /// unpickable while it is drawn, so picks during the drag are not made against the line
        /// itself.
        /// </summary>
        private void CreateLine()
        {
            newLine = new SplineToolActor();
            newLine.SetSliceNumber(imageActor.GetSliceNumber());
            lineList.Add(newLine);
            newLine.SetRenderer(windowRenderer);
            newLine.InitActor();
            newLine.SetPickable(0);
            newLine.SetVisible(1);
        }

        /// <summary>
        /// Returns the first line whose IsPicked accepts the prop, or null when none does,
        /// including for an empty list.
        /// </summary>
        private SplineToolActor FindActor(vtkProp3D t)
        {
            SplineToolActor resultActor = null;

            int number = lineList.Count();

            for (int i = 0; i < number; i++)
            {
                if(lineList.ElementAt(i).IsPicked(t))
                {
                    resultActor = lineList.ElementAt(i);
                    break;
                }
            }

            return resultActor;
        }

        /// <summary>
        /// Any earlier selection is returned to the default color and pick state 0 before the new
        /// pick.
        /// </summary>
        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int x = windowInteractor.GetEventPosition()[0];
            int y = windowInteractor.GetEventPosition()[1];

            if(pickedLine != null)
            {
                pickedLine.SetColor(defaultColor);
                pickedLine.SetPickState(0);
                pickedLine = null;
            }

            // A result of 0 means nothing was hit, and then neither a selection nor a new line is
            // made.
            int state = (propPicker as vtkAbstractPicker).Pick(x, y, 0, windowRenderer);

            if(state != 0)
            {
                if((propPicker as vtkAbstractPropPicker).GetProp3D() != null)
                {
                    pickedLine = FindActor((propPicker as vtkAbstractPropPicker).GetProp3D());

                    if(pickedLine != null)
                    {
                        pickedLine.SetColor(selectedColor);
                        windowInteractor.Render();
                        return;
                    }
                }

                // A hit that is not on an existing line starts a new line with its label anchored
                // at the pick point, at pointHeight.
                CreateLine();
                newLine.SetTextPosition((propPicker as vtkAbstractPicker).GetPickPosition()[0], (propPicker as vtkAbstractPicker).GetPickPosition()[1], pointHeight);
            }
        }

        /// <summary>
        /// The interactor style's own left-up handling runs first. After that, a finished new line
        /// becomes pickable with default color and actor state 2, and any selection is released.
        /// </summary>
        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            (windowInteractor.GetInteractorStyle() as vtkInteractorStyle).OnLeftButtonUp();

            if(newLine != null)
            {
                newLine.SetPickable(1);
                newLine.SetColor(defaultColor);
                newLine.SetActorState(2);
                newLine.SetPickState(0);
                newLine = null;
            }

            if(pickedLine != null)
            {
                pickedLine.SetPickable(1);
                pickedLine.SetColor(defaultColor);
                pickedLine.SetPickState(0);
                pickedLine = null;
            }
            windowInteractor.Render();
        }

        /// <summary>
        /// A pick miss drops the current selection and ends the move without rendering.
        /// </summary>
        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int x = windowInteractor.GetEventPosition()[0];
            int y = windowInteractor.GetEventPosition()[1];

            if((propPicker as vtkAbstractPicker).Pick(x, y, 0, windowRenderer) == 0)
            {
                if(pickedLine != null)
                {
                    pickedLine.SetPickable(1);
                    pickedLine.SetPickState(0);
                    pickedLine.SetColor(defaultColor);
                    pickedLine = null;
                }
                return;
            }

            double[] position = (propPicker as vtkAbstractPicker).GetPickPosition();

            // While drawing, each move adds one point at actorHeight and the length label is
            // refreshed right away.
            if(newLine != null)
            {
                newLine.InsertPoint(position[0], position[1], actorHeight);

                string inforText = newLine.GetLength().ToString("0.0") + "mm";
                newLine.SetInforText(inforText);
                newLine.UpdateText();
                newLine.SetVisible(1);
                windowInteractor.Render();
                return;
            }

            if (pickedLine != null)
            {
                if (pickedLine.GetPickState() == 2)
                {
                    int lastx = windowInteractor.GetLastEventPosition()[0];
                    int lasty = windowInteractor.GetLastEventPosition()[1];
                    using vtkPropPicker picker = vtkPropPicker.New();
                    if ((picker as vtkAbstractPicker).Pick(lastx, lasty, 0, windowRenderer) != 0)
                    {
                        double[] lastWorldPos = (picker as vtkAbstractPicker).GetPickPosition();
                        pickedLine.MoveActor(position[0] - lastWorldPos[0], position[1] - lastWorldPos[1], 0.0f);
                    }
                    windowInteractor.Render();
                    return;
                }
                else if (pickedLine.GetPickState() == 3)
                {
                    // In pick state 3 the label follows the cursor at pointHeight.
                    pickedLine.SetTextPosition(position[0], position[1], pointHeight);
                    windowInteractor.Render();
                    return;
                }
                else
                {
                    pickedLine.SetColor(defaultColor);
                }
            }

            // Hover: the prop under the cursor is resolved again, and a line found there is
            // highlighted with pick state 0.
            pickedLine = FindActor((propPicker as vtkAbstractPropPicker).GetProp3D());
            if (pickedLine != null)
            {
                pickedLine.SetPickState(0);
                pickedLine.SetColor(selectedColor);
            }
            windowInteractor.Render();
        }
    }
}
