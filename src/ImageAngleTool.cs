/*
 * Lets the user measure angles on a 2D image view through overridden press, move and release
 * handlers. The first press creates an angle with all three points at the click (state 1), and
 * moves drag its center. A second press fixes the center (state 2), and moves then drag point 2
 * while the degree text updates. A third press fixes point 2 (state 3), and the following release
 * ends the drawing. Each angle is tagged with the slice it was drawn on, and ResetVisibleBySlice
 * shows only those on the current slice. Outside drawing, pickedAngle holds the angle under the
 * cursor, and its pick and point states choose which edit a drag performs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kitware.VTK;
using System.Windows.Forms;
using Kitware.mummy.Runtime;
using System.Windows;
using Melvevan.WS.Service;

namespace Melvevan.WS.Renderer
{
    public class ImageAngleTool:ImageToolBase2D
    {

        //Picked vtk angle actor
        private AngleToolActor pickedAngle = null;
        /// <summary>
        /// Non-null while an angle is being drawn; it is cleared on release only once the angle
        /// reaches state 3.
        /// </summary>
        private AngleToolActor newAngle = null;

        //Angle list stroge all the angle actor in renderwindow
        private List<AngleToolActor> angleList = null;
        /// <summary>
        /// Reused buffer for GetToolsBySlice; each call clears and refills it, so a list returned
        /// earlier changes after the next call or after Clear.
        /// </summary>
        private List<AngleToolActor> sliceList = null;

        //measurement pick and interactionstyle
        vtkPropPicker propPicker = null;

      
        public ImageAngleTool()
        {
            propPicker = vtkPropPicker.New();
            angleList = new List<AngleToolActor>();
            sliceList = new List<AngleToolActor>();
        }

        /// <summary>
        /// An angle is shown only when its slice number equals the image actor's current slice;
        /// handle points are hidden in both cases.
        /// </summary>
        public void ResetVisibleBySlice()
        {
            int count = angleList.Count();
            int slice = imageActor.GetSliceNumber();

            for (int i = 0; i < count; i++)
            {
                AngleToolActor angle = angleList.ElementAt(i);
                if (angle.GetSliceNumber() == slice)
                {
                    angle.SetVisible(1);
                    angle.SetPointVisible(0);
                }
                else
                {
                    angle.SetVisible(0);
                    angle.SetPointVisible(0);
                }
            }
        }

        public void UpdateText()
        {
            if (pickedAngle == null)
            {
                return;
            }
            // Formats with one decimal using the current culture, e.g. 45.26 becomes "45.3".
            string text = pickedAngle.GetAngle().ToString("0.0");
            pickedAngle.SetInforText(text);//string in utf-8 only
            pickedAngle.UpdateText();
        }

        public List<AngleToolActor> GetToolsBySlice(int slice)
        {
            sliceList.Clear();
            int count = angleList.Count();
            for (int i = 0; i < count; i++)
            {
                AngleToolActor m = angleList.ElementAt(i);
                if(m.GetSliceNumber() == slice)
                {
                    sliceList.Add(m);
                }
            }
            return sliceList;
        }

        public void Clear()
        {
            sliceList.Clear();

            // The references are dropped before the actors are cleared, so later mouse events
            // cannot keep editing an angle that has been removed.
            newAngle = null;
            pickedAngle = null;

            int count = angleList.Count();
            for (int i = 0; i < count; i++)
            {
                AngleToolActor m = angleList.ElementAt(i);
                m.Clear();
            }

            angleList.Clear();
        }

        private void CreateAngle()
        {
            // The angle is tagged with the current slice and added to the list before it is
            // initialized, so FindActor and the slice filtering see it at once.
            newAngle = new AngleToolActor();
            newAngle.SetSliceNumber(imageActor.GetSliceNumber());
            angleList.Add(newAngle);

            newAngle.SetRenderer(windowRenderer);
            newAngle.InitActor();
            newAngle.SetPointVisible(0);
            newAngle.SetColor(defaultColor);
            newAngle.SetVisible(1);
        }

        private AngleToolActor FindActor(vtkProp3D t)
        {
            // Linear search in which the first angle whose IsPicked accepts the prop wins; null is
            // returned when none matches.
            AngleToolActor result = null;
            int count = angleList.Count();
            for (int i = 0; i < count; i++)
            {
                AngleToolActor m = angleList.ElementAt(i);
                if (m.IsPicked(t) == true)
                {
                    result = angleList.ElementAt(i);
                    break;
                }
            }
            return result;
        }

        //small pick value
        private vtkProp3D PickActor(int x, int y)
        {
            using vtkPropPicker picker = vtkPropPicker.New();
            // Probes fixed offsets of 2, 8 and 15 pixels around the click and returns the first
            // prop that is not the image actor. A probe that hits nothing yields null, which also
            // differs from the image actor and is returned at once. Later offsets are therefore
            // tried only while the probes keep landing on the image. The picker is disposed when
            // the method exits.
            picker.Pick(x, y + 2, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x + 2, y + 2, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x - 2, y - 2, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x + 2, y - 2, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x - 2, y + 2, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x, y - 2, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x + 8, y + 8, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x - 8, y - 8, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x, y - 8, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x, y + 8, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x, y - 15, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x, y + 15, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x + 2, y, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }
            picker.Pick(x - 2, y, 0, windowRenderer);
            if (picker.GetProp3D() != dicomActor)
            {
                return picker.GetProp3D();
            }

            // Reached only when all 14 probes landed on the image actor.
            return null;
        }

        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
        
            int EventPosition_X = windowInteractor.GetEventPosition()[0];
            int EventPosition_Y = windowInteractor.GetEventPosition()[1];

            //if something is picked already
            if (pickedAngle != null)
            {
                // Any earlier selection is dropped first: it gets the default color, pick state 0
                // and becomes pickable again.
                pickedAngle.SetColor(defaultColor);
                pickedAngle.SetPickState(0);
                pickedAngle.SetPickable(1);
                pickedAngle = null;
            }

            // A click over nothing is ignored, so a half-drawn angle keeps waiting for its next
            // point.
            if (propPicker.Pick(EventPosition_X, EventPosition_Y, 0, windowRenderer) == 0)//not pick
            {
                return;
            }

        
            // Only x and y of the world pick are used; z is replaced by pointHeight, so all points
            // lie in one plane.
            double[] p = propPicker.GetPickPosition();

            //new one, create it
            if (newAngle != null)
            {
                if (newAngle.GetActorState() == 1)//expend first line
                {
                    // Second click: point 1 stays at the first click and the center is fixed here.
                    newAngle.SetCenter(p[0], p[1], pointHeight);
                    newAngle.SetActorState(2);
                    newAngle.UpdateAngle();
                    windowInteractor.Render();
                    return;
                }
                else if (newAngle.GetActorState() == 2)//expend second line state
                {
                    // Third click: fixing point 2 completes the angle, and its text is made
                    // visible.
                    newAngle.SetPoint2(p[0], p[1], pointHeight);
                    newAngle.SetActorState(3);
                    newAngle.UpdateAngle();
                    newAngle.SetTextVisible(1);
                    windowInteractor.Render();
                    return;
                }
            }

            //if old one, pick an old one, modified it
            if (propPicker.GetProp3D() != null && propPicker.GetProp3D() != dicomActor)
            {
                // A selected angle is made unpickable, so later picks during the drag see through
                // it to the image and report positions under the cursor.
                pickedAngle = FindActor(propPicker.GetProp3D());

                //if find it exist in list
                if (pickedAngle != null)
                {
                    pickedAngle.SetColor(selectedColor);
                    pickedAngle.SetPickable(0);
                    windowInteractor.Render();
                    return;
                }
            }

            //new actor picker
            vtkProp3D actor = PickActor(EventPosition_X, EventPosition_Y);
            // Falls back to the wider neighborhood probe when the exact pick hit the image or
            // nothing.
            if (actor != null)
            {
                pickedAngle = FindActor(actor);
                
                    //if find it exist in list
                    if (pickedAngle != null)
                    {
                        pickedAngle.SetColor(selectedColor);
                        pickedAngle.SetPickable(0);
                        windowInteractor.Render();
                        return;
                    }              
            }

            //new one, create it
            CreateAngle();
    
            //set two points

            newAngle.SetPoint1(p[0], p[1], pointHeight);
            // All three points start at the click, so the angle starts collapsed and opens as the
            // mouse moves.
            newAngle.SetPoint2(p[0], p[1], pointHeight);
            newAngle.SetCenter(p[0], p[1], pointHeight);
            newAngle.SetTextPosition(p[0], p[1], actorHeight);
            // State 1 means the next moves and the next press act on the center.
            newAngle.SetActorState(1);
            newAngle.UpdateAngle();//must new to add the actors to render
            
        }

        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int EventPosition_X = windowInteractor.GetEventPosition()[0];
            int EventPosition_Y = windowInteractor.GetEventPosition()[1];

            // The hover highlight is reset on every move and set again below if the cursor is
            // still over an angle.
            if (pickedAngle != null)
            {
                pickedAngle.SetColor(defaultColor);
                pickedAngle.SetPointVisible(0);
            }

            // When the cursor is over nothing, any selection is released and made pickable again.
            if (propPicker.Pick(EventPosition_X, EventPosition_Y, 0, windowRenderer) == 0)
            {
                if (pickedAngle != null)
                {
                    pickedAngle.SetPickable(1);
                }
                pickedAngle = null;
                return;
            }

            double[] p = propPicker.GetPickPosition();


            //if header is not 0, stil in the last picked
            if (newAngle != null)
            {
                //if new actor at state 1
                if (newAngle.GetActorState() == 1)//expend first line
                {
                    // In state 1 the center follows the cursor.
                    newAngle.SetCenter(p[0], p[1], pointHeight);
                    newAngle.UpdateAngle();
                }

                //on draw second line of the angle!
                if (newAngle.GetActorState() == 2)//expend second line state
                {
                    // In state 2 point 2 follows the cursor, and the text is recomputed live with
                    // one decimal.
                    newAngle.SetPoint2(p[0], p[1], pointHeight);
                    newAngle.UpdateAngle();

                    string text = newAngle.GetAngle().ToString("0.0");
                    newAngle.SetInforText(text);
                    newAngle.UpdateText();
                }

                // Drawing a new angle takes priority, so editing and hover detection are skipped
                // while newAngle is set.
                windowInteractor.Render();
                return;
            }
            else//old one
            {

                if (pickedAngle != null)
                {
                    // Pick state 1 drags a handle chosen by point state (1 point 1, 2 point 2, 3
                    // center). Pick state 2 translates the angle and pick state 3 moves its text.
                    // Any other value falls through to hover detection.
                    switch (pickedAngle.GetPickState())
                    {

                        case 1:
                            {

                                if (pickedAngle.GetPointState() == 1)
                                {
                                    pickedAngle.SetPoint1(p[0], p[1],  pointHeight);
                                }
                                if (pickedAngle.GetPointState() == 2)
                                {
                                    pickedAngle.SetPoint2(p[0], p[1],  pointHeight);
                                }
                                if (pickedAngle.GetPointState() == 3)
                                {
                                    pickedAngle.SetCenter(p[0], p[1], pointHeight);
                                }

                                pickedAngle.UpdateAngle();
                                UpdateText();

                                windowInteractor.Render();
                            }
                            return;

                        case 2://translate actor
                            {
                                using vtkPropPicker lastPicker = vtkPropPicker.New();
                                // The translation delta is the difference of the world positions
                                // under the previous and current event positions. For example, q x
                                // = 10.5 and p x = 12.0 moves the angle by 1.5 in x; if the
                                // previous position hits nothing, no move happens.
                                int[] pos =windowInteractor.GetLastEventPosition();
                                int LastX = pos[0];
                                int LastY = pos[1];
                                if (lastPicker.Pick(LastX, LastY, 0, windowRenderer) != 0)
                                {
                                    double[] q =lastPicker.GetPickPosition();
                                    pickedAngle.MoveActor(p[0] - q[0], p[1] - q[1], actorHeight);
                                }
                                windowInteractor.Render();
                            }
                            return;
                        case 3:
                            {
                                pickedAngle.SetTextPosition(p[0], p[1],  actorHeight);
                                windowInteractor.Render();
                            }
                            return;
                        default:
                            {
                                pickedAngle.SetColor(defaultColor);
                                windowInteractor.Render();
                            }
                            break;
                    }

                }

                // Hover detection: the angle under the cursor shows its handles in the selected
                // color with both states reset to 0. If none is under the cursor, pickedAngle
                // becomes null.
                pickedAngle = FindActor(propPicker.GetProp3D());
                if (pickedAngle != null)
                {
                    /*exist, let points visible*/
                    pickedAngle.SetPointVisible(1);
                    pickedAngle.SetColor(selectedColor);
                    pickedAngle.SetPickState(0);
                    pickedAngle.SetPointState(0);
                }

                windowInteractor.Render();
            }
        }

        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
         
            // Release always ends editing: states reset, handles hidden and the angle made
            // pickable again.
            if (pickedAngle != null)
            {
                pickedAngle.SetPickState(0);
                pickedAngle.SetPointState(0);
                pickedAngle.SetColor(defaultColor);
                pickedAngle.SetPointVisible(0);
                pickedAngle.SetPickable(1);
                pickedAngle = null;
            }
            if (newAngle != null)
            {
                // Only state 3 ends a new angle; releases after the first and second presses leave
                // the drawing in progress.
                if (newAngle.GetActorState() == 3)
                {
                    newAngle.SetPickState(0);
                    newAngle.SetColor(defaultColor);
                    newAngle.SetPointState(0);
                    newAngle = null;
                }
            }

            // The release is then passed on to vtkInteractorStyleImage so its own left-button-up
            // handling still runs.
            windowInteractor.Render();
            ((vtkInteractorStyleImage)windowInteractor.GetInteractorStyle()).OnLeftButtonUp();
        }
    }
}
