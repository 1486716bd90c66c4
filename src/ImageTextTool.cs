/*
 * Places text annotations on 2D slices. A left press on anything other than an existing annotation
 * opens a DrawMarkerEdit dialog, and entered text becomes a TextToolActor at the picked world
 * position, tagged with the current slice. A press on an existing annotation selects it, mouse
 * moves drag it to the pick position, and release drops it. textList holds the annotations for
 * slice visibility, picking and clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kitware.VTK;
using Melvevan.WS.ControlLib;

namespace Melvevan.WS.Renderer
{
    public class ImageTextTool : ImageToolBase2D
    {
        private vtkPropPicker propPicker;
        private TextToolActor newActor;
        private TextToolActor pickedActor;
        private List<TextToolActor> textList;
        private int planeNumber = 2;

        public ImageTextTool()
        {
            propPicker = vtkPropPicker.New();
            textList = new List<TextToolActor>();
        }

        /// <summary>
        /// Shows only the annotations whose stored slice number matches the reslice's current
        /// slice.
        /// </summary>
        public void ResetVisibleBySlice()
        {
            int number = textList.Count();

            if (number == 0) return;

            int sliceNumber = imageActor.GetSliceNumber();

            for (int i = 0; i < number; i++)
            {
                TextToolActor actor = textList.ElementAt(i);

                if (actor.GetSliceNumber() == sliceNumber)
                    actor.SetVisible(1);
                else
                    actor.SetVisible(0);
            }
        }


        /// <summary>
        /// Each text actor is removed from the renderer before the list is emptied.
        /// </summary>
        public void Clear()
        {
            newActor = null;
            pickedActor = null;

            int number = textList.Count();

            for(int i = 0; i < number; i++)
            {
                windowRenderer.RemoveActor(textList.ElementAt(i).GetTextActor());
            }
            textList.Clear();
        }

        private void CreateText()
        {
            newActor = new TextToolActor();
            // The actor is added to the list and renderer before the dialog, and taken out again
            // when the dialog is cancelled or the text is blank.
            textList.Add(newActor);
            newActor.SetSliceNumber(imageActor.GetSliceNumber());
            windowRenderer.AddActor(newActor.GetTextActor());

            DrawMarkerEdit txtBox = new DrawMarkerEdit();
            // ShowDialog().Value reads the dialog result; a result other than true goes to the
            // else branch and removes the actor.
            if (txtBox.ShowDialog().Value)
            {
                string textString = txtBox.textBoxText.Text;
                if (string.IsNullOrWhiteSpace(textString))
                {
                    textList.Remove(newActor);
                    windowRenderer.RemoveActor(newActor.GetTextActor());
                    return;
                }
                // Odd lengths get '_' appended, and the result is then cut to 15 characters:
                // "Hello" becomes "Hello_", and a 20-character entry becomes its first 15
                // characters. The text is converted with DataHelper.Utf16ToUtf8 before it is set.
                if (textString.Length % 2 != 0)
                    textString += '_';
                if (textString.Length > 15)
                    textString = textString.Substring(0, 15);
                newActor.SetText(DataHelper.Utf16ToUtf8(textString));
            }
            else
            {
                textList.Remove(newActor);
                windowRenderer.RemoveActor(newActor.GetTextActor());
            }
        }

        /// <summary>
        /// Matches by reference against each annotation's text actor and returns null when none
        /// matches.
        /// </summary>
        private TextToolActor FindActor(vtkProp3D p)
        {
            TextToolActor result = null;
            int number = textList.Count();

            for(int i = 0; i < number; i++)
            {
                if (p == textList.ElementAt(i).GetTextActor())
                {
                    result = textList.ElementAt(i);
                    break;
                }
            }
            return result;
        }

        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int x = windowInteractor.GetEventPosition()[0];
            int y = windowInteractor.GetEventPosition()[1];

            // A press that hits nothing is ignored, and any current selection is kept.
            if ((propPicker as vtkAbstractPicker).Pick(x,y,0,windowRenderer) == 0)
            {
                return;
            }

            if (pickedActor != null)
            {
                pickedActor.SetColor(defaultColor);
                pickedActor = null;
            }

            if((propPicker as vtkAbstractPropPicker).GetProp3D() != null)
            {
                pickedActor = FindActor((propPicker as vtkAbstractPropPicker).GetProp3D());

                if(pickedActor != null)
                {
                    // The selected annotation is made unpickable so that, while it is dragged,
                    // picks are not made against it.
                    pickedActor.SetPickable(0);
                    pickedActor.SetColor(selectedColor);
                    windowInteractor.Render();
                    return;
                }
            }
            // The world position comes from this press's pick and is applied after the dialog
            // closes; newActor is cleared at once because creation completes within the press.
            double[] p = (propPicker as vtkAbstractPicker).GetPickPosition();
            CreateText();
            newActor.SetColor(defaultColor);
            newActor.SetPosition(p[0], p[1], p[2]);
            newActor.Update();
            newActor = null;
            windowInteractor.Render();
        }

        /// <summary>
        /// Restores the color and pickability of the dragged annotation and ends the drag.
        /// </summary>
        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            if (pickedActor != null)
            {
                pickedActor.SetColor(defaultColor);
                pickedActor.SetPickable(1);
                pickedActor = null;
            }
        }

        /// <summary>
        /// A pick miss releases the selection. Otherwise the selected annotation jumps to the
        /// picked world position, z included.
        /// </summary>
        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int x = windowInteractor.GetEventPosition()[0];
            int y = windowInteractor.GetEventPosition()[1];

            if((propPicker as vtkAbstractPicker).Pick(x,y,0,windowRenderer) == 0)
            {
                if(pickedActor != null)
                {
                    pickedActor.SetColor(defaultColor);
                    pickedActor.SetPickable(1);
                    pickedActor = null;
                }
                return;
            }

            double[] p = (propPicker as vtkAbstractPicker).GetPickPosition();

            if(pickedActor != null)
            {
                pickedActor.SetPosition(p[0], p[1], p[2]);
            }
            windowInteractor.Render();
        }
    }
}
