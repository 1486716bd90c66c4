/*
 * Records a sequence of polygonal cut shapes over a volume and replays them for undo, redo and
 * re-cut. Each step turns its shape into a stencil on the grid of the image given to SetImageData.
 * It then gives the image's minimum scalar to voxels inside or outside the shape, depending on the
 * step's mode. Back rebuilds from the original through the new cursor and only returns the result.
 * Redo applies the next step onto the mapper's current input, and ReCut rebuilds through the
 * cursor; both push their result to the mapper and update the volume. SetImageData,
 * SetVolumeMapper and SetVolume must run before any replay.
 */
using Kitware.VTK;
using System.Collections.Generic;
using System.Linq;
using Melvevan.WS.Service;
using Dicom.Imaging;
using Dicom.Imaging.Render;
using Dicom;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// Keeps an ordered list of cut shapes with a mode per step (1 cuts out, anything else
    /// restores) and a cursor, currentStep, at the last applied step; -1 means none applied.
    /// </summary>
    public class VolumeRecorder
    {
        /// <summary>
        /// Shapes in step order; item i pairs with modeList[i].
        /// </summary>
        vtkCollection doCollection;
        List<int> modeList = null;
        vtkVolume volume = null;
        vtkGPUVolumeRayCastMapper volumeMapper = null;
        vtkImageData imageData = null;
        /// <summary>
        /// Steps after the cursor stay available to Redo until Reset clears them.
        /// </summary>
        int currentStep = -1;

        public VolumeRecorder()
        {
            this.doCollection = vtkCollection.New();
            this.modeList = new List<int>();
        }

        /// <summary>
        /// With the cursor before the end, the shape goes in at index currentStep and later steps
        /// stay behind it; at the end it is appended. The mode list is inserted at the new cursor
        /// so both lists share indices.
        /// </summary>
        public void InsertStep(vtkPolyData pd,int mode)
        {
            // Example: on an empty recorder the cursor is -1 and the count 0, so -1 < -1 fails.
            // The shape is appended, the cursor moves to 0 and the mode goes in at index 0.
            int collectionNumber = doCollection.GetNumberOfItems();
            if (this.currentStep < collectionNumber - 1)
            {
                doCollection.InsertItem(this.currentStep, pd);
            }else
            {
                doCollection.AddItem(pd);
            }
            this.currentStep++;
            this.modeList.Insert(this.currentStep,mode);
        }

        public vtkImageData Back()
        {
            vtkImageData imgData = this.imageData;
            // With no recorded steps, the original image comes back unchanged.
            if(doCollection.GetNumberOfItems() <= 0)
            {
                return imgData;
            }
            // With the cursor already at -1 nothing is undone. Example: a cursor of 2 becomes 1,
            // and steps 0 and 1 are replayed on the original image. Undoing the only step leaves
            // the loop empty and returns the original image.
            if(currentStep > -1)
            {
                this.currentStep--;
                for (int i = 0; i <= this.currentStep; i++)
                {
                    vtkPolyData pd = (vtkPolyData)doCollection.GetItemAsObject(i);
                    int mode = this.modeList.ElementAt(i);
                    vtkPolyDataToImageStencil pd2ImageStencil = vtkPolyDataToImageStencil.New();
                    pd2ImageStencil.SetTolerance(0.0);
                    pd2ImageStencil.SetInputData(pd);
                    pd2ImageStencil.SetOutputOrigin(imageData.GetOrigin()[0], imageData.GetOrigin()[1], imageData.GetOrigin()[2]);
                    // Each stencil uses the original image's origin, spacing and extent so the mask
                    // lines up voxel for voxel with the volume.
                    pd2ImageStencil.SetOutputSpacing(imageData.GetSpacing()[0], imageData.GetSpacing()[1], imageData.GetSpacing()[2]);
                    pd2ImageStencil.SetOutputWholeExtent(imageData.GetExtent()[0], imageData.GetExtent()[1], imageData.GetExtent()[2]
                        , imageData.GetExtent()[3], imageData.GetExtent()[4], imageData.GetExtent()[5]);
                    pd2ImageStencil.Update();
                    vtkImageStencil imageStencil = vtkImageStencil.New();
                    // Each pass stencils the previous pass's output, so steps compound in order.
                    imageStencil.SetInputData(imgData);
                    imageStencil.SetStencilData(pd2ImageStencil.GetOutput());
                    // In VTK's image stencil, reverse on gives the background value to voxels
                    // inside the shape, and reverse off gives it to voxels outside.
                    if(mode == 1)//cut ,so reverse the stencil out
                    {
                        imageStencil.ReverseStencilOn();
                    }else//restore ,show the stencil
                    {
                        imageStencil.ReverseStencilOff();
                    }
                    // Masked voxels take the lowest value in the original image's scalar range.
                    imageStencil.SetBackgroundValue(imageData.GetScalarRange()[0]);
                    imageStencil.Update();
                    imgData = imageStencil.GetOutput();
                }
            }
            // The mapper is not changed here; the caller receives the rebuilt image.
            return imgData;
        }

        public vtkImageData Redo()
        {
            vtkImageData imgData = null;
            // Returns null when no step lies beyond the cursor.
            if(this.currentStep < doCollection.GetNumberOfItems() - 1)
            {
                this.currentStep++;
                vtkPolyData pd = (vtkPolyData)doCollection.GetItemAsObject(this.currentStep);
                int mode = this.modeList.ElementAt(this.currentStep);
                vtkPolyDataToImageStencil pd2ImageStencil = vtkPolyDataToImageStencil.New();
                pd2ImageStencil.SetTolerance(0.0);
                pd2ImageStencil.SetInputData(pd);
                pd2ImageStencil.SetOutputOrigin(imageData.GetOrigin()[0], imageData.GetOrigin()[1], imageData.GetOrigin()[2]);
                pd2ImageStencil.SetOutputSpacing(imageData.GetSpacing()[0], imageData.GetSpacing()[1], imageData.GetSpacing()[2]);
                pd2ImageStencil.SetOutputWholeExtent(imageData.GetExtent()[0], imageData.GetExtent()[1], imageData.GetExtent()[2]
                    , imageData.GetExtent()[3], imageData.GetExtent()[4], imageData.GetExtent()[5]);
                pd2ImageStencil.Update();
                // Only the redone step is applied, on top of what the mapper renders now. This
                // relies on the mapper input already holding every step up to the previous cursor.
                imgData = (vtkImageData)volumeMapper.GetInput();
                vtkImageStencil imageStencil = vtkImageStencil.New();
                imageStencil.SetInputData(imgData);
                imageStencil.SetStencilData(pd2ImageStencil.GetOutput());
                if (mode == 1)//cut ,so reverse the stencil out
                {
                    imageStencil.ReverseStencilOn();
                }
                else//restore ,show the stencil
                {
                    imageStencil.ReverseStencilOff();
                }
                imageStencil.SetBackgroundValue(imageData.GetScalarRange()[0]);
                imageStencil.Update();
                this.volumeMapper.SetInputData(imageStencil.GetOutput());
                this.volume.Update();
                imgData = imageStencil.GetOutput();
            }
            return imgData;
        }

        public vtkImageData ReCut()
        {
            vtkImageData imgData = null;
            // Returns null when no step is applied. Otherwise every step through the cursor is
            // replayed from the original image, and the result replaces the mapper input.
            if(this.currentStep > -1)
            {
                imgData = this.imageData;
                for (int i = 0; i <= this.currentStep; i++)
                {
                    vtkPolyData pd = (vtkPolyData)doCollection.GetItemAsObject(i);
                    int mode = this.modeList.ElementAt(i);
                    vtkPolyDataToImageStencil pd2ImageStencil = vtkPolyDataToImageStencil.New();
                    pd2ImageStencil.SetTolerance(0.0);
                    pd2ImageStencil.SetInputData(pd);
                    pd2ImageStencil.SetOutputOrigin(imageData.GetOrigin()[0], imageData.GetOrigin()[1], imageData.GetOrigin()[2]);
                    pd2ImageStencil.SetOutputSpacing(imageData.GetSpacing()[0], imageData.GetSpacing()[1], imageData.GetSpacing()[2]);
                    pd2ImageStencil.SetOutputWholeExtent(imageData.GetExtent()[0], imageData.GetExtent()[1], imageData.GetExtent()[2]
                        , imageData.GetExtent()[3], imageData.GetExtent()[4], imageData.GetExtent()[5]);
                    pd2ImageStencil.Update();
                    vtkImageStencil imageStencil = vtkImageStencil.New();
                    imageStencil.SetInputData(imgData);
                    imageStencil.SetStencilData(pd2ImageStencil.GetOutput());
                    if (mode == 1)//cut ,so reverse the stencil out
                    {
                        imageStencil.ReverseStencilOn();
                    }
                    else//restore ,show the stencil
                    {
                        imageStencil.ReverseStencilOff();
                    }
                    imageStencil.SetBackgroundValue(imageData.GetScalarRange()[0]);
                    imageStencil.Update();
                    imgData = imageStencil.GetOutput();
                }
                this.volumeMapper.SetInputData(imgData);
                this.volume.Update();
            }
            return imgData;
        }

        public void SetVolume(vtkVolume v)
        {
            volume = v;
        }

        public void SetVolumeMapper(vtkGPUVolumeRayCastMapper mapper)
        {
            volumeMapper = mapper;
        }

        public void SetImageData(vtkImageData img)
        {
            imageData = img;
        }

        /// <summary>
        /// The original image, mapper and volume references are kept, so replay still works after
        /// new steps are inserted.
        /// </summary>
        public void Reset()
        {
            this.currentStep = -1;
            this.doCollection.RemoveAllItems();
            this.modeList.Clear();
        }
    }
}
