/*
 * Lets the user place text-labeled arrows on a 2D image view, with its own handlers subscribed to
 * the interactor style in EnableOn and removed in EnableOff. A press on an empty spot creates an
 * arrow, moves drag its second shaft point, and release asks for the label in a dialog and
 * finishes the arrow. A press on an existing arrow selects it; moves then drag an endpoint,
 * translate it or move its text, depending on its pick state. Without a selection, moves highlight
 * the arrow under the cursor and show the handles of the first nearby visible arrow. Arrows are
 * tagged with the slice they were drawn on for ResetVisibleBySlice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kitware.VTK;
using System.Windows.Forms;
using System.Windows;
using Melvevan.WS.ControlLib;
using Kitware.mummy.Runtime;

namespace Melvevan.WS.Renderer
{
    public class ImageArrowTool : ImageToolBase2D
    {

        /// <summary>
        /// The delegate instances are kept so that exactly these can be unsubscribed; a non-null
        /// field means the handler is subscribed.
        /// </summary>
        vtkObject.vtkObjectEventHandler LeftHandler = null;
        vtkObject.vtkObjectEventHandler LeftReHandler = null;
        vtkObject.vtkObjectEventHandler MouseMove = null;

        /// <summary>
        /// Non-null from the creating press until the next release.
        /// </summary>
        private ArrowToolActor newActor = null;
        private ArrowToolActor pickedActor = null;
        private vtkPropPicker propPicker = null;

        /// <summary>
        /// list store all the fiducial actor(vtkActor is not the good data type)
        /// </summary>
        private List<ArrowToolActor> arrowList = null;

        public ImageArrowTool()
        {
            arrowList = new List<ArrowToolActor>();
        }
    
        public override void EnableOn()
        {
            //touch device is more likely to pick wrong point, so two times are needed
            if (propPicker == null)
            {
                // The picker is created here, before the handlers that use it are subscribed, and
                // the null checks make repeated EnableOn calls add nothing twice.
                propPicker = vtkPropPicker.New();
            }
                if (LeftHandler == null)
                {
                    LeftHandler = new vtkObject.vtkObjectEventHandler(Arrow_LeftButtonPressEvt);
                    windowInteractor.GetInteractorStyle().LeftButtonPressEvt += LeftHandler;
                }
                if (LeftReHandler == null)
                {
                    LeftReHandler = new vtkObject.vtkObjectEventHandler(Arrow_LeftButtonReleaseEvt);
                    windowInteractor.GetInteractorStyle().LeftButtonReleaseEvt += LeftReHandler;
                }
                if (MouseMove == null)
                {
                    MouseMove = new vtkObject.vtkObjectEventHandler(Arrow_MouseMoveEvt);
                    windowInteractor.GetInteractorStyle().MouseMoveEvt += MouseMove;
                }
          
        }


        public override void EnableOff()
        {
                // Each handler is removed with the same delegate instance and its field reset, so
                // a later EnableOn subscribes it again.
                if (LeftHandler != null)
                {
                    windowInteractor.GetInteractorStyle().LeftButtonPressEvt -= LeftHandler;
                    LeftHandler = null;
                }
                if (LeftReHandler != null)
                {
                    windowInteractor.GetInteractorStyle().LeftButtonReleaseEvt -= LeftReHandler;
                    LeftReHandler = null;
                }
                if (MouseMove != null)
                {
                    windowInteractor.GetInteractorStyle().MouseMoveEvt -= MouseMove;
                    MouseMove = null;
                }
        }

        public void ResetVisibleBySlice()
        {
            int count = arrowList.Count();
            // An empty list returns before the image actor's slice number is read.
            if (count == 0)
                return;
            
            int slice = imageActor.GetSliceNumber();
            for (int i = 0; i < count; i++)
            {
                ArrowToolActor arrow = arrowList.ElementAt(i);
                if (arrow.GetSliceNumber() == slice)
                {
                    // Unlike the angle tool, the arrow's text visibility follows its slice
                    // visibility too.
                    arrow.SetVisible(1);
                    arrow.SetTextVisible(1);
                    arrow.SetPointVisible(0);
                }
                else
                {
                    arrow.SetVisible(0);
                    arrow.SetTextVisible(0);
                    arrow.SetPointVisible(0);
                }
            }

        }
        public  void Clear()
        {
            // Both references are dropped before the actors are cleared, so no handler can keep
            // editing a removed arrow.
            newActor = null;
            pickedActor = null;

            int count = arrowList.Count();
            for (int i = 0; i < count; i++)
            {
                ArrowToolActor m = arrowList.ElementAt(i);
                m.Clear();
            }

            arrowList.Clear();
         
        }

        /// <summary>
        /// Create new actor
        /// </summary>
        private void CreateArrow()
        {
            newActor = new ArrowToolActor();

            newActor.SetSliceNumber(imageActor.GetSliceNumber());

            newActor.SetRenderer(windowRenderer);
            newActor.InitActor();
            // A new arrow is unpickable, so picks while it is dragged hit the image under it
            // rather than the arrow itself.
            newActor.SetPickable(0);
            newActor.SetPointVisible(0);
            newActor.SetVisible(1);

            arrowList.Add(newActor);
        }

        /// <summary>
        /// Find the picked actor
        /// </summary>
        /// <param name="t"></param>
        private ArrowToolActor FindActor(vtkProp3D t)
        {
            ArrowToolActor result = null;
            int count = arrowList.Count();

            for (int i = 0; i < count; i++)
            {
                ArrowToolActor m = arrowList.ElementAt(i);
                if (m.IsPicked(t) == true)
                {
                    result = arrowList.ElementAt(i);
                    break;
                }
            }
            return result;

        }

        /// <summary>
        /// Let picked + cross point visible
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        private void ScanPointVisible(double x, double y, double z)
        {
           
            // Hides the handles of every visible arrow, then shows them only on the first visible
            // arrow, in list order, for which IsNearPoint is true. Hidden arrows, such as those on
            // other slices, are skipped and left as they are.
            int count = arrowList.Count();
            bool found = false;

            for (int i = 0; i < count; i++)
            {
                
                    ArrowToolActor m = arrowList.ElementAt(i);
                    if (m.GetVisible() == 0)
                        continue;

                    m.SetPointVisible(0);
                    if (!found && m.IsNearPoint(x, y, z) == true)
                    {
                        m.SetPointVisible(1);
                        found = true;
                    }
               
            }
        }

        /// <summary>
        /// Unlik "dicom image pciker", picker tool has a bigger pixel area
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
         
        private vtkProp3D PickActor(int x, int y)
        {
            
            using vtkPropPicker picker = vtkPropPicker.New();
            // Probes rings of growing radius: for i from 1 to 9, offsets of i pixels up, right,
            // down and left, at most 36 probes. A probe that hits nothing yields null, which also
            // differs from the image actor and is returned at once.
            for (int i = 1; i < 10; i++)
            {
                picker.Pick(x, y + i, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }

                picker.Pick(x + i, y , 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }
                picker.Pick(x, y - i, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }
                picker.Pick(x -i, y, 0, windowRenderer);
                if (picker.GetProp3D() != dicomActor)
                {
                    return picker.GetProp3D();
                }
            }

            // Reached only when all 36 probes landed on the image actor.
            return null;
        }

        /// <summary>
        /// Mouse press event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private   void Arrow_LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
           
            int EventPosition_X = windowInteractor.GetEventPosition()[0];
            int EventPosition_Y = windowInteractor.GetEventPosition()[1];

            //if something is picked already
            if (pickedActor != null)
            {
                pickedActor.SetColor(defaultColor);
                pickedActor.SetPickState(0);
                pickedActor = null;
            }

            // A press over nothing does nothing at all; no arrow is created or selected.
            if (propPicker.Pick(EventPosition_X, EventPosition_Y, 0, windowRenderer) != 0)
                                {

                //pick an old actor for new position
                if (propPicker.GetActor() != null)
                {
                    // The exact pick is tried first, then the wider ring search around the click.
                    pickedActor = FindActor(propPicker.GetProp3D());

                    /******If not picked the first time*****/
                    if (pickedActor == null)
                    {

                        pickedActor = FindActor(PickActor(EventPosition_X, EventPosition_Y));
                    }

                    //if find it exist in list
                    if (pickedActor != null)
                    {
                        // A selected arrow keeps its pick state 0 here; the move handler then
                        // reads the arrow's pick state to choose the edit.
                        pickedActor.SetColor(selectedColor);
                        windowInteractor.Render();
                        return;
                    }
                }

                //build a new actor
                CreateArrow();

                /****changes the pick state******/
                newActor.SetPickable(0);

                /***The end( bigger value) of the arrow***/ 
                newActor.SetSharftPoint1(propPicker.GetPickPosition()[0], propPicker.GetPickPosition()[1],
                    pointHeight);
                /***The endpoint(smaller value) of the arrow***/
                newActor.SetSharftPoint2(propPicker.GetPickPosition()[0] + 1, propPicker.GetPickPosition()[1],
                    pointHeight);

                /*** vtkText object dose not have line break "\n" , should be useing canvi AddLabel***/
                newActor.UpdateArrow();


                // The label is anchored at the click with a fixed z of 1.
                newActor.SetTextPosition(propPicker.GetPickPosition()[0], propPicker.GetPickPosition()[1],
                     1);
                
                windowInteractor.Render();
            }

        }

        /// <summary>
        /// Mouse release event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private   void Arrow_LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
           
            ((vtkInteractorStyleImage)windowInteractor.GetInteractorStyle()).OnLeftButtonUp();

            //create new one must release mouse after creation finish
            if (newActor != null)
            {
                /****Get the text****/
                DrawMarkerEdit dm = new DrawMarkerEdit();
                // The dialog is modal, so the release handler waits here; when it is cancelled the
                // arrow is still finished, with no new text.
                if (dm.ShowDialog() == true)
                {
                    //must add one "sign" for each arrow when storage string to file.
                    //so when filling the gap, can not have tow sign ".." after one "_"

                    string target = dm.textBoxText.Text;

                    // Odd-length text gets one "_" appended to make its length even, e.g. "abc"
                    // (3) becomes "abc_" (4), while "ab" and "" are left unchanged.
                    if (target.Length % 2 != 0)
                    {
                        target += "_";
                    }

                    // The text is converted with DataHelper.Utf16ToUtf8 before it is set on the
                    // actor.
                    newActor.SetInforText(DataHelper.Utf16ToUtf8(target));//string in utf-8 only
                    newActor.UpdateText();
                }

                newActor.SetColor(defaultColor);
                // Finishing an arrow: state 2, pick state 0, pickable again so it can be selected
                // later, and the text shown.
                newActor.SetActorState(2);
                newActor.SetPickState(0);
                newActor.SetPickable(1);
                newActor.SetTextVisible(1);
                newActor = null;
            }

            //if something is picked already
            if (pickedActor != null)
            {
                // Any selected arrow is released in the same way, so every release ends all
                // editing.
                pickedActor.SetPickable(1);
                pickedActor.SetColor(defaultColor);
                pickedActor.SetPickState(0);
                pickedActor = null;
            }

            windowInteractor.Render();
        }

        /// <summary>
        /// Mouse move event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private   void Arrow_MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            
            int EventPosition_X =windowInteractor.GetEventPosition()[0];
            int EventPosition_Y =windowInteractor.GetEventPosition()[1];
           
            // When the cursor is over nothing, the selection is released with its color, pick
            // state and pickability restored.
            if (propPicker.Pick(EventPosition_X, EventPosition_Y, 0, windowRenderer) == 0)
            {
                if (pickedActor != null)
                {
                    pickedActor.SetPickable(1);
                    pickedActor.SetPickState(0);
                    pickedActor.SetColor(defaultColor);
                    pickedActor = null;
                }
                return;
            }

            //any actors update
           double[] p = propPicker.GetPickPosition();

            //if header is not 0, stil in the last picked
            if (newActor != null)
            {

                //new
                newActor.SetSharftPoint2(p[0], p[1], pointHeight);
                // While drawing, shaft point 2 follows the cursor, and the arrow stays in the
                // selected color until release.
                newActor.SetColor(selectedColor);
                newActor.UpdateArrow();
                newActor.SetVisible(1);
                windowInteractor.Render();
                return;
            }
            else//old one
            {
                if (pickedActor != null)
                {
                  
                    // Pick state 1 drags the endpoint chosen by point state (1 shaft point 1, 2
                    // shaft point 2); other point states only redraw.
                    if (pickedActor.GetPickState() == 1)
                    {

                        if (pickedActor.GetPointState() == 1)
                        {
                            pickedActor.SetSharftPoint1(p[0], p[1], pointHeight);
                        }
                        if (pickedActor.GetPointState() == 2)
                        {
                            pickedActor.SetSharftPoint2(p[0], p[1], pointHeight);
                        }

                        pickedActor.UpdateArrow();
                        windowInteractor.Render();
                        return;
                    }

                    else if (pickedActor.GetPickState() == 2)//translate actor
                    {
                        // Translation moves the arrow by the difference of the world positions
                        // under the previous and current event positions, with a z delta of 0; if
                        // the previous position hits nothing, it does not move.
                        int LastX =windowInteractor.GetLastEventPosition()[0];
                        int LastY = windowInteractor.GetLastEventPosition()[1];

                        using vtkPropPicker lastPicker = vtkPropPicker.New();
                        if (lastPicker.Pick(LastX, LastY, 0, windowRenderer) != 0)
                        {
                            double[] q = lastPicker.GetPickPosition();
                            pickedActor.MoveArrow(p[0] - q[0], p[1] - q[1], 0);
                        }

                        windowInteractor.Render();
                        return;
                    }
                    else if (pickedActor.GetPickState() == 3)//if picked text
                    {
                        // The text follows the cursor at pointHeight.
                        pickedActor.SetTextPosition(p[0], p[1], pointHeight);
                        windowInteractor.Render();
                        return;
                    }
                    else //not picked yet
                    {
                        // Any other pick state clears the highlight and falls through to hover
                        // detection below.
                        pickedActor.SetColor(defaultColor);
                    }

                }

                // Hover detection replaces the selection with the arrow under the cursor, or null,
                // and highlights it with pick state 0.
                pickedActor = FindActor(propPicker.GetProp3D());
                if (pickedActor != null)
                {
                    /*exist, pick*/
                    pickedActor.SetPickState(0);
                    pickedActor.SetColor(selectedColor);
                }

                // The handle visibility is recomputed around the cursor position with z set to 0.
                ScanPointVisible(p[0], p[1], 0);

                windowInteractor.Render();
            }
        }

    }

}
