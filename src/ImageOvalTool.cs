/*
 * Lets the user draw, select and edit oval regions on slices of a 2D image, and labels each oval
 * with the mean, standard deviation and area of the pixels inside it. A left press either selects
 * the oval under the cursor or starts a new one. When the direct pick misses, the press also
 * searches nearby pixels. Mouse moves then stretch the new oval, or edit the picked one according
 * to its pick state, and recompute the statistics. Release resets both to the default color and
 * clears them. ovalList holds ovals of every slice, and slice filtering compares each oval's
 * stored slice number with the image actor's.
 */
namespace Melvevan.WS.Renderer
{
    using Kitware.mummy.Runtime;
    using Kitware.VTK;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ImageOvalTool : ImageToolBase2D
    {
        /// <summary>
        /// Every oval drawn on any slice; Clear asks each oval to clear itself before emptying the
        /// list.
        /// </summary>
        protected List<OvalToolActor> ovalList;

        /// <summary>
        /// Result buffer reused by GetToolsBySlice, so each call overwrites the list returned by
        /// the previous one.
        /// </summary>
        private List<OvalToolActor> sliceList;

        protected vtkPropPicker propPicker;

        /// <summary>
        /// Oval under the cursor or being edited; set by hover or by a press, and reset to null on
        /// release.
        /// </summary>
        protected OvalToolActor pickedOval;

        /// <summary>
        /// Oval being drawn between a press on empty space and the release; while set, mouse moves
        /// resize it instead of editing pickedOval.
        /// </summary>
        protected OvalToolActor newOval;

        public ImageOvalTool()
        {
            this.ovalList = new List<OvalToolActor>();
            this.sliceList = new List<OvalToolActor>();
            this.propPicker = vtkPropPicker.New();
        }

        /// <summary>
        /// Shows only ovals whose slice number equals the current slice and hides every handle
        /// point. Within this class, handles come back only through ScanPointVisible.
        /// </summary>
        public void ResetVisibleBySlice()
        {
            int length = this.ovalList.Count();
            if (length == 0)
            {
                return;
            }
            int sliceNumber = this.imageActor.GetSliceNumber();
            for (int i = 0; i < length; i++)
            {
                OvalToolActor actor = this.ovalList.ElementAt(i);
                if (actor.GetSliceNumber() == sliceNumber)
                {
                    actor.SetOvalVisible(1);
                    actor.SetPointVisible(0);
                }
                else
                {
                    actor.SetOvalVisible(0);
                    actor.SetPointVisible(0);
                }
            }
        }

        /// <summary>
        /// Collects the given slice's ovals in drawing order. The returned list is sliceList
        /// itself, so a later call or Clear changes what the caller holds.
        /// </summary>
        public List<OvalToolActor> GetToolsBySlice(int slice)
        {
            this.sliceList.Clear();
            int length = this.ovalList.Count();
            for (int i = 0; i < length; i++)
            {
                OvalToolActor actor = this.ovalList.ElementAt(i);
                if (actor.GetSliceNumber() == slice)
                {
                    this.sliceList.Add(actor);
                }
            }
            return this.sliceList;
        }

        /// <summary>
        /// 清除数据根据需要在子类重写
        /// </summary>
        public virtual void Clear()
        {
            // Dropping the draft and selected ovals keeps the mouse handlers off cleared ovals. An
            // override that skips this leaves ovalList filled.
            this.sliceList.Clear();
            this.newOval = null;
            this.pickedOval = null;
            int count = this.ovalList.Count();
            for (int i = 0; i < count; i++)
            {
                this.ovalList.ElementAt(i).Clear();
            }
            this.ovalList.Clear();
        }

        /// <summary>
        /// Maps a picked VTK prop to the first oval whose IsPicked accepts it. Returns null for a
        /// null prop or no match, which callers treat as a miss.
        /// </summary>
        protected OvalToolActor FindActor(vtkProp3D t)
        {
            if (t == null)
            {
                return null;
            }
            OvalToolActor result = null;
            int length = this.ovalList.Count();
            for (int i = 0; i < length; i++)
            {
                if (this.ovalList.ElementAt(i).IsPicked(t))
                {
                    result = this.ovalList.ElementAt(i);
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The new oval takes the current slice number and becomes newOval; its corners are set by
        /// the press handler and then by mouse moves.
        /// </summary>
        private void CreateOval()
        {
            this.newOval = new OvalToolActor();
            this.newOval.SetSliceNumber(this.imageActor.GetSliceNumber());
            this.newOval.SetRenderer(this.windowRenderer);
            this.ovalList.Add(this.newOval);
            this.newOval.InitActor();
            this.newOval.SetPointVisible(0);
        }

        /// <summary>
        /// Rasterizes the oval's polydata into a byte mask the size of the image slice. With
        /// reverse stencil on, voxels inside the shape receive the background value 100, and the
        /// loops count mask voxels equal to 100 as inside. The same index reads the image's short
        /// array, so both arrays must share dimensions and voxel order.
        /// </summary>
        private void ComputeInfoText(OvalToolActor actor)
        {
            int[] dimensions = this.imageActor.GetOutput().GetDimensions();
            double[] spacing = this.imageActor.GetOutput().GetSpacing();
            using vtkImageData maskData = DataHelper.CreateByteData(dimensions, spacing, true);
            actor.GetActorData().GetBounds();
            int[] extent = maskData.GetExtent();
            using vtkPolyDataToImageStencil stencil = vtkPolyDataToImageStencil.New();
            stencil.SetInputData(actor.GetActorData());
            stencil.SetOutputOrigin(0.0, 0.0, 0.0);
            stencil.SetOutputSpacing(spacing[0], spacing[1], spacing[2]);
            stencil.SetOutputWholeExtent(extent[0], extent[1], extent[2], extent[3], extent[4], extent[5]);
            stencil.Update();
            using vtkImageStencil imageStencil = vtkImageStencil.New();
            imageStencil.SetInputData(maskData);
            imageStencil.SetStencilConnection(stencil.GetOutputPort());
            imageStencil.ReverseStencilOn();
            imageStencil.SetBackgroundValue(100.0);
            imageStencil.Update();
            byte[] byteArray = DataHelper.GetByteArray(imageStencil.GetOutput());
            short[] shortArray = DataHelper.GetShortArray(this.imageActor.GetOutput());
            int voxelCount = byteArray.Count();
            int count = 0;
            int sum = 0;
            // Example: inside values 10, 12, 14 and 16 give count 4, sum 52 and mean 13. The
            // squared deviations 9, 1, 1 and 9 sum to 20; 20/4 = 5, and sqrt(5) rounds to SD 2.2.
            for (int i = 0; i < voxelCount; i++)
            {
                if (byteArray[i] == 100)
                {
                    count++;
                    sum += shortArray[i];
                }
            }
            // An oval covering no voxel would divide by zero; count 1 then yields mean 0 and SD
            // 0.0.
            if (count == 0)
            {
                count++;
            }
            // Integer division truncates the mean, and the deviations below use this truncated
            // value.
            int mean = sum / count;
            double sd = 0.0;
            for (int j = 0; j < voxelCount; j++)
            {
                if (byteArray[j] == 100)
                {
                    sd += (double)(shortArray[j] - mean) * (shortArray[j] - mean);
                }
            }
            sd = Math.Round(Math.Sqrt(sd / count), 1);
            // Area comes from the oval's GetArea, while the voxel count is shown separately in
            // pixels.
            string meanText = "Mean:" + mean.ToString() + ",SD:" + sd.ToString("0.0") + "\r\nArea:" + actor.GetArea().ToString("0.0") + "cm²(" + count.ToString() + "px)";
            actor.SetInforText(meanText);
            actor.UpdateText();
            actor.SetTextVisible(1);
        }

        /// <summary>
        /// Hides handle points of visible ovals in list order until one lies near the point, then
        /// shows that oval's points and stops. Ovals after it keep their current point visibility.
        /// </summary>
        private void ScanPointVisible(double x, double y, double z)
        {
            int length = this.ovalList.Count();
            for (int i = 0; i < length; i++)
            {
                OvalToolActor actor = this.ovalList.ElementAt(i);
                if (actor.GetVisible() != 0)
                {
                    actor.SetPointVisible(0);
                    if (actor.IsNearPoint(x, y, z))
                    {
                        actor.SetPointVisible(1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Fallback pick for offsets 1 to 9 pixels, tried above, right, below and left in that
        /// order. For example, offset 1 tests (x, y+1), (x+1, y), (x, y-1), (x-1, y). Returns the
        /// first prop that is not dicomActor, or null after at most 36 picks; the centre pixel is
        /// not tried.
        /// </summary>
        private vtkProp3D PickActor(int x, int y)
        {
            using vtkPropPicker picker = vtkPropPicker.New();
            for (int i = 1; i < 10; i++)
            {
                picker.Pick(x, y + i, 0.0, base.windowRenderer);
                if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
                {
                    return picker.GetProp3D();
                }
                picker.Pick(x + i, y, 0.0, base.windowRenderer);
                if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
                {
                    return picker.GetProp3D();
                }
                picker.Pick(x, y - i, 0.0, base.windowRenderer);
                if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
                {
                    return picker.GetProp3D();
                }
                picker.Pick(x - i, y, 0.0, base.windowRenderer);
                if (picker.GetProp3D() != null && picker.GetProp3D() != this.dicomActor)
                {
                    return picker.GetProp3D();
                }
            }
            return null;
        }

        /// <summary>
        /// The previous selection first returns to default color and pick state 0. A hit on an
        /// oval, direct or through PickActor, selects it with picking turned off. Any other
        /// successful pick, even one with no prop, creates an oval of initial size 0.5 by 0.5 at
        /// the press point. A failed pick does nothing.
        /// </summary>
        protected override void LeftButtonPressEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int x = this.windowInteractor.GetEventPosition()[0];
            int y = this.windowInteractor.GetEventPosition()[1];
            if (this.pickedOval != null)
            {
                this.pickedOval.SetColor(this.defaultColor);
                this.pickedOval.SetPickState(0);
                this.pickedOval = null;
            }
            if (this.propPicker.Pick(x, y, 0.0, base.windowRenderer) != 0)
            {
                if (this.propPicker.GetProp3D() != null)
                {
                    this.pickedOval = this.FindActor(this.propPicker.GetProp3D());
                    if (this.pickedOval == null)
                    {
                        this.pickedOval = this.FindActor(this.PickActor(x, y));
                    }
                    if (this.pickedOval != null)
                    {
                        this.pickedOval.SetPickable(0);
                        this.pickedOval.SetColor(this.selectedColor);
                        this.windowInteractor.Render();
                        return;
                    }
                }
                // The new oval's lower-left corner stays at the press point for the whole drag.
                this.CreateOval();
                this.newOval.SetLowLeft(this.propPicker.GetPickPosition()[0], this.propPicker.GetPickPosition()[1], this.pointHeight);
                this.newOval.SetUpRight(this.propPicker.GetPickPosition()[0] + 0.5, this.propPicker.GetPickPosition()[1] + 0.5, this.pointHeight);
                this.newOval.UpdateActor();
                this.newOval.SetColor(this.selectedColor);
                this.newOval.SetPointVisible(0);
                this.newOval.SetOvalVisible(1);
                this.windowInteractor.Render();
            }
        }

        /// <summary>
        /// The style's button-up runs first. The new oval then becomes pickable with default color,
        /// actor state 2 and pick state 0, and the picked oval is reset alike. Both fields end
        /// null, so the next move starts as hover.
        /// </summary>
        protected override void LeftButtonReleaseEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            ((vtkInteractorStyle)this.windowInteractor.GetInteractorStyle()).OnLeftButtonUp();
            if (this.newOval != null)
            {
                this.newOval.SetPickable(1);
                this.newOval.SetColor(this.defaultColor);
                this.newOval.SetActorState(2);
                this.newOval.SetPickState(0);
                this.newOval = null;
            }
            if (this.pickedOval != null)
            {
                this.pickedOval.SetPickState(0);
                this.pickedOval.SetPickable(1);
                this.pickedOval.SetColor(this.defaultColor);
                this.pickedOval = null;
            }
            this.windowInteractor.Render();
        }

        protected override void MouseMoveEvt(vtkObject sender, vtkObjectEventArgs e)
        {
            int x = this.windowInteractor.GetEventPosition()[0];
            int y = this.windowInteractor.GetEventPosition()[1];
            if (this.pickedOval != null)
            {
                this.pickedOval.SetColor(this.defaultColor);
            }
            if (this.propPicker.Pick(x, y, 0.0, base.windowRenderer) != 0)
            {
                double[] pickPosition = this.propPicker.GetPickPosition();
                // While drawing, the upper-right corner and label follow the cursor, and
                // statistics are recomputed over the whole mask on every move.
                if (this.newOval != null)
                {
                    this.newOval.SetUpRight(pickPosition[0], pickPosition[1], this.pointHeight);
                    this.newOval.UpdateActor();
                    this.newOval.SetTextVisible(1);
                    this.newOval.SetTextPosition(pickPosition[0], pickPosition[1], this.actorHeight);
                    this.ComputeInfoText(this.newOval);
                    this.windowInteractor.Render();
                    return;
                }
                else if (this.pickedOval != null)
                {
                    if (this.pickedOval.GetPickState() == 1)
                    {
                        this.pickedOval.MovePoint(pickPosition[0], pickPosition[1], this.pointHeight);
                        this.pickedOval.UpdateActor();
                        this.pickedOval.SetColor(this.selectedColor);
                        this.ComputeInfoText(this.pickedOval);
                        this.windowInteractor.Render();
                        return;
                    }
                    // Pick state 2 shifts the oval by the world distance from the previous to the
                    // current event position, found by picking the previous position again. For
                    // example, x 11.5 then 12.0 gives MoveActor(0.5, 0, actorHeight). If that pick
                    // fails, control falls through to hover.
                    if (this.pickedOval.GetPickState() == 2)
                    {
                        double lastX = this.windowInteractor.GetLastEventPosition()[0];
                        double lastY = this.windowInteractor.GetLastEventPosition()[1];
                        using vtkPropPicker picker = vtkPropPicker.New();
                        if (picker.Pick(lastX, lastY, 0.0, base.windowRenderer) != 0)
                        {
                            double[] lastWorldPos = picker.GetPickPosition();
                            this.pickedOval.MoveActor(pickPosition[0] - lastWorldPos[0], pickPosition[1] - lastWorldPos[1], this.actorHeight);
                            this.ComputeInfoText(this.pickedOval);
                            this.windowInteractor.Render();
                            return;
                        }
                    }
                    // Pick state 3 moves only the label, so statistics are not recomputed.
                    if (this.pickedOval.GetPickState() == 3)
                    {
                        this.pickedOval.SetTextPosition(pickPosition[0], pickPosition[1], this.actorHeight);
                        this.windowInteractor.Render();
                        return;
                    }
                    this.pickedOval.SetColor(this.defaultColor);
                }
                // Hover replaces any earlier pickedOval with the oval under the cursor at pick
                // state 0, or with null.
                this.ScanPointVisible(pickPosition[0], pickPosition[1], pickPosition[2]);
                this.pickedOval = this.FindActor(this.propPicker.GetProp3D());
                if (this.pickedOval != null)
                {
                    this.pickedOval.SetColor(this.selectedColor);
                    this.pickedOval.SetPickState(0);
                }
                this.windowInteractor.Render();
            }
        }
    }
}
