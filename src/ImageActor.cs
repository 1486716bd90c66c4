/*
 * Shows one resliced slice of a volume through a VTK image actor, colored by a two-entry lookup
 * table. Callers first pass the image and reslice axes, then call InitActor, which runs the
 * reslice and binds its output and extent to the actor. Slice changes go through SetSliceNumber,
 * NextSlice or PreSlice, which re-run only the reslice. Update then re-binds the new output and
 * display extent so the actor shows the new slice.
 */
using System.Windows;
using System.Windows.Controls;

using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class ImageActor
    {
        /// <summary>
        /// Owns the reslice stage; its output is the only image this actor displays.
        /// </summary>
        private ImageDataReslice imageReslice = null;
        //so mask actor can be changed the color
        private vtkImageActor imageActor = null;

        /// <summary>
        /// Holds the last RGB passed to SetColor; alpha is not kept. GetColor returns this same
        /// array, so a caller that edits it changes this field.
        /// </summary>
        private double[] maskColor = new double[3];
        public ImageActor()
        {
            imageReslice = new ImageDataReslice();
            imageActor = vtkImageActor.New();
        }

        public void SetImageData(vtkImageData im)
        {
            imageReslice.SetImageData(im);

        }

        public void SetResliceAxes(int ra)
        {
            imageReslice.SetResliceAxes(ra);
        }

        public void SetColor(double r, double g, double b, double a = 1)
        {
            maskColor[0] = r;
            maskColor[1] = g;
            maskColor[2] = b;
            // In VTK, scalars are spread linearly over the entries across the table range, so
            // values near 0 get entry 0 and values near 3071 get entry 1. Entry 0 has alpha 0, so
            // only the high-valued voxels show, in the chosen color.
            vtkLookupTable lut = new vtkLookupTable();

            lut.SetNumberOfColors(2);
            lut.SetTableRange(0, 3071);
            lut.SetTableValue(0, 0, 0, 1, 0);
            //custom set  and must set to > 0         
            lut.SetTableValue(1, r, g, b, a);
            lut.Build();

            // Setting a new table replaces the previous one, so each SetColor call fully redefines
            // the coloring.
            imageActor.GetProperty().SetLookupTable(lut);

        }

        public void SetOpacity(double o)
        {
            imageActor.GetProperty().SetOpacity(o);
        }

        public void InitActor()
        {

            // Call this only after SetImageData and SetResliceAxes, because the reslice is run
            // here and its output extent is read at once.
            imageReslice.Initialize();
            imageReslice.SetModeToMean();
            imageReslice.SetThickness(0.1);
            imageReslice.Update();

            int[] ext = imageReslice.GetOutput().GetExtent();
            // Zeroes the output origin, so the slice's placement depends on its extent and
            // spacing, not on the source volume's origin.
            imageReslice.GetOutput().SetOrigin(0, 0, 0);
            imageActor.SetDisplayExtent(ext[0], ext[1], ext[2], ext[3], ext[4], ext[5]);

            imageActor.SetInputData(imageReslice.GetOutput());
        }

        public vtkImageActor GetImageActor()
        {
            return imageActor;
        }
        public ImageDataReslice GetMaskReslice()
        {
            return imageReslice;
        }

        public double[] GetColor()
        {
            return maskColor;
        }

        public void Update()
        {
            // Marking the output modified makes the actor's pipeline see the new slice even when
            // the same output object is bound again.
            imageReslice.Update();
            imageReslice.GetOutput().Modified();
            int[] ext = imageReslice.GetOutput().GetExtent();


            imageActor.SetInputData(imageReslice.GetOutput());

            //must add slice set, thought set by the imageReslice, but later disvisiable when use VisibleSlices func.
            imageActor.SetDisplayExtent(ext[0], ext[1], ext[2], ext[3], ext[4], ext[5]);
            imageActor.Update();
            imageActor.Modified();
        }

        public vtkImageData GetInputData()
        {
            return imageReslice.GetOutput();
        }

        public void SetSliceNumber(int z )
        {
            // Only the reslice is re-run here; the actor's display extent changes only in Update,
            // so call Update afterwards.
            imageReslice.SetSliceNumber(z);
            imageReslice.Update();
        }

        public void NextSlice()
        {
            imageReslice.NextSlice();
            imageReslice.Update();
        }

        public void PreSlice()
        {
            imageReslice.PreSlice();
            imageReslice.Update();
        }

        public void SetVisible( int v)
        {
            // v is VTK's integer visibility flag, where 0 hides and 1 shows.
            imageActor.SetVisibility(v);
        }

    }



}
