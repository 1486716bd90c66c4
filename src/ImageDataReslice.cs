/*
 * Extracts a 2D slab from a 3D VTK volume with a vtkImageSlabReslice, steered by a 4x4
 * reslice-axes matrix set to one of three axis-aligned orientations or to caller-given plane axes.
 * Callers set the volume and the orientation index, call Initialize to centre the slice and build
 * the matrix, then step or set slices and call Update to push the current position into the matrix
 * and run the filter. The slice position is kept in world coordinates in slicePos and reaches the
 * matrix translation column only in Initialize, ResetPlane, SetPosition and Update. Slab thickness
 * and blend mode decide how voxels across the slab are combined.
 */
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class ImageDataReslice
    {
        /// <summary>
        /// Source volume; the filter input is only connected in Update, so a new volume takes
        /// effect on the next Update.
        /// </summary>
        private vtkImageData imageData;

        /// <summary>
        /// Last slice index along the orientation axis, taken from the upper extent bound in
        /// Initialize or ResetPlane.
        /// </summary>
        private int sliceMax;
        /// <summary>
        /// Lower clamp bound for SetSliceNumber; it is never assigned here, so it keeps the default
        /// 0.
        /// </summary>
        private int sliceMin;
        private int currentSlice;
        /// <summary>
        /// Orientation index: 0 selects the YZ axes, 1 the XZ axes, 2 the XY axes. It is also used
        /// directly as an index into the three-element position arrays, so it must be 0, 1 or 2.
        /// </summary>
        private int resliceOri;

        /// <summary>
        /// Columns 0 to 2 give the output x, y and slab-normal directions in world space, and
        /// column 3 gives the slice origin, as vtkImageReslice reads its reslice axes.
        /// </summary>
        private vtkMatrix4x4 resliceAxes;
        private vtkImageSlabReslice imageReslice;

        private double[] imageOrigin = new double[3];
        private double[] imageSpacing = new double[3];
        /// <summary>
        /// World position of the slice centre; stepping slices changes only the component on the
        /// orientation axis.
        /// </summary>
        private double[] slicePos = new double[3];

        /// <summary>
        /// Starts with 2D output, linear interpolation and a mean slab 0.1 world units thick, so
        /// the output stays close to a single plane until the thickness is raised.
        /// </summary>
        public ImageDataReslice()
        {
            resliceAxes = vtkMatrix4x4.New();
            imageReslice = vtkImageSlabReslice.New();
            imageReslice.SetOutputDimensionality(2);
            imageReslice.SetResliceAxes(resliceAxes);
            imageReslice.SetInterpolationModeToLinear();
            imageReslice.SetBlendModeToMean();
            imageReslice.SetSlabThickness(0.1);
        }

        public void SetImageData(vtkImageData img)
        {
            imageData = img;
            // Detaches the old input; Initialize must run again to read the new origin, spacing
            // and extent.
            imageReslice.RemoveAllInputs();
        }

        public void SetResliceAxes(int v)
        {
            resliceOri = v;
        }

        public void SetSliceNumber(int n)
        {
            if (n < sliceMin)
                n = sliceMin;
            else if (n > sliceMax)
                n = sliceMax;

            currentSlice = n;
            // Converts the clamped index to world space on the orientation axis only: origin -100,
            // spacing 0.5 and n = 40 give -100 + 0.5 * 40 = -80. The matrix is not touched here;
            // Update copies this value into the translation column.
            slicePos[resliceOri] = imageOrigin[resliceOri] + imageSpacing[resliceOri] * currentSlice;
        }

        public int GetSliceNumber()
        {
            return currentSlice;
        }

        public int GetSliceMax()
        {
            return sliceMax;
        }

        /// <summary>
        /// Requires SetImageData and SetResliceAxes first; the arrays returned by GetOrigin and
        /// GetSpacing replace the field arrays.
        /// </summary>
        public void Initialize()
        {
            imageOrigin = imageData.GetOrigin();
            imageSpacing = imageData.GetSpacing();

            // Centres the slice on the middle voxel of each axis using integer division: a
            // dimension of 512 with origin 0 and spacing 0.5 gives index 256 and position 128.
            slicePos[0] = imageOrigin[0] + imageSpacing[0] * (imageData.GetDimensions()[0] / 2);
            slicePos[1] = imageOrigin[1] + imageSpacing[1] * (imageData.GetDimensions()[1] / 2);
            slicePos[2] = imageOrigin[2] + imageSpacing[2] * (imageData.GetDimensions()[2] / 2);

            // Each case loads its orientation's axes, takes the upper extent bound as the last
            // slice and the mid voxel as the current slice, then writes the centre as translation,
            // because the SetAxesTo methods zero column 3. Any other orientation value leaves the
            // matrix, sliceMax and currentSlice unchanged.
            switch (resliceOri)
            {
                case 0:
                    SetAxesToYZ();
                    // With a zero-based extent the upper bound is the dimension minus 1, so
                    // currentSlice = dim / 2 lies inside [0, sliceMax].
                    sliceMax = imageData.GetExtent()[1];
                    currentSlice = (imageData.GetDimensions()[0] / 2);
                    resliceAxes.SetElement(0, 3, slicePos[0]);
                    resliceAxes.SetElement(1, 3, slicePos[1]);
                    resliceAxes.SetElement(2, 3, slicePos[2]);
                    break;
                case 1:
                    SetAxesToXZ();
                    sliceMax = imageData.GetExtent()[3];
                    currentSlice = (imageData.GetDimensions()[1] / 2);
                    resliceAxes.SetElement(0, 3, slicePos[0]);
                    resliceAxes.SetElement(1, 3, slicePos[1]);
                    resliceAxes.SetElement(2, 3, slicePos[2]);
                    break;
                case 2:
                    SetAxesToXY();
                    sliceMax = imageData.GetExtent()[5];
                    currentSlice = (imageData.GetDimensions()[2] / 2);
                    resliceAxes.SetElement(0, 3, slicePos[0]);
                    resliceAxes.SetElement(1, 3, slicePos[1]);
                    resliceAxes.SetElement(2, 3, slicePos[2]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps one slice forward and stops at sliceMax; SetSliceNumber clamps again and
        /// recomputes slicePos.
        /// </summary>
        public void NextSlice()
        {
            currentSlice += 1;
            if (currentSlice > sliceMax)
            {
                currentSlice = sliceMax;
            }
            SetSliceNumber(currentSlice);
        }

        /// <summary>
        /// Steps one slice back and stops at 0, the same value sliceMin holds.
        /// </summary>
        public void PreSlice()
        {
            currentSlice -= 1;
            if (currentSlice < 0)
            {
                currentSlice = 0;
            }
            SetSliceNumber(currentSlice);
        }

        public void Update()
        {
            // Marks the volume modified so the filter re-executes even when only the matrix
            // changed.
            imageData.Modified();
            // Only the coordinate on the orientation axis is refreshed, so positions set by
            // SetPosition on the other two axes are kept.
            resliceAxes.SetElement(resliceOri, 3, slicePos[resliceOri]);

            imageReslice.SetInputData(imageData);
            imageReslice.SetResliceAxes(resliceAxes);
            imageReslice.Update();
            imageReslice.GetOutput().Modified();
            // Moves the produced 2D image to origin 0,0,0 after execution, so downstream actors
            // place it the same way for every slice position.
            imageReslice.GetOutput().SetOrigin(0, 0, 0);
            // Samples outside the volume are filled with -10000; this is set after Update, so it
            // applies from the filter's next execution.
            imageReslice.SetBackgroundLevel(-10000);
        }

        public vtkAlgorithmOutput GetOutputPort()
        {
            return imageReslice.GetOutputPort();
        }

        public vtkImageData GetOutput()
        {
            return imageReslice.GetOutput();
        }

        /// <summary>
        /// Thickness is measured in world units along the column-2 normal; the blend mode chosen
        /// below averages the slab or reduces it to its maximum or minimum.
        /// </summary>
        public void SetThickness(double d)
        {
            imageReslice.SetSlabThickness(d);
        }

        public void SetModeToMax()
        {
            imageReslice.SetBlendModeToMax();
        }

        public void SetModeToMin()
        {
            imageReslice.SetBlendModeToMin();
        }

        public void SetModeToMean()
        {
            imageReslice.SetBlendModeToMean();
        }

        /// <summary>
        /// Normalizes the direction and writes it as column 0, the output image's x axis; row 3 is
        /// zeroed so the column stays a pure direction. No orthogonalization is done against the
        /// other columns, and slicePos is left as it is.
        /// </summary>
        public void SetPlaneX(double x, double y, double z)
        {
            double[] direction = new double[] { x, y, z };
            direction = VectorHelper.Normalize3D(direction);
            resliceAxes.SetElement(0, 0, direction[0]);
            resliceAxes.SetElement(1, 0, direction[1]);
            resliceAxes.SetElement(2, 0, direction[2]);
            resliceAxes.SetElement(3, 0, 0);
        }

        /// <summary>
        /// Same as SetPlaneX, writing column 1, the output image's y axis.
        /// </summary>
        public void SetPlaneY(double x, double y, double z)
        {
            double[] direction = new double[] { x, y, z };
            direction = VectorHelper.Normalize3D(direction);
            resliceAxes.SetElement(0, 1, direction[0]);
            resliceAxes.SetElement(1, 1, direction[1]);
            resliceAxes.SetElement(2, 1, direction[2]);
            resliceAxes.SetElement(3, 1, 0);
        }

        /// <summary>
        /// Column 2 is the slab normal, so this also sets the direction along which SetThickness is
        /// measured.
        /// </summary>
        public void SetPlaneZ(double x, double y, double z)
        {
            double[] direction = new double[] { x, y, z };
            direction = VectorHelper.Normalize3D(direction);
            resliceAxes.SetElement(0, 2, direction[0]);
            resliceAxes.SetElement(1, 2, direction[1]);
            resliceAxes.SetElement(2, 2, direction[2]);
            resliceAxes.SetElement(3, 2, 0);
        }

        public int GetSliceAxes()
        {
            return resliceOri;
        }

        /// <summary>
        /// Restores the orientation's default axes after SetPlane calls and rebuilds the
        /// translation from the stored slicePos. Any position set by SetSliceNumber or SetPosition
        /// is kept, while currentSlice returns to the mid index.
        /// </summary>
        public void ResetPlane()
        {
            switch (resliceOri)
            {
                case 0:
                    SetAxesToYZ();
                    sliceMax = imageData.GetExtent()[1];
                    currentSlice = (imageData.GetDimensions()[0] / 2);
                    resliceAxes.SetElement(0, 3, slicePos[0]);
                    resliceAxes.SetElement(1, 3, slicePos[1]);
                    resliceAxes.SetElement(2, 3, slicePos[2]);
                    break;
                case 1:
                    SetAxesToXZ();
                    sliceMax = imageData.GetExtent()[3];
                    currentSlice = (imageData.GetDimensions()[1] / 2);
                    resliceAxes.SetElement(0, 3, slicePos[0]);
                    resliceAxes.SetElement(1, 3, slicePos[1]);
                    resliceAxes.SetElement(2, 3, slicePos[2]);
                    break;
                case 2:
                    SetAxesToXY();
                    sliceMax = imageData.GetExtent()[5];
                    currentSlice = (imageData.GetDimensions()[2] / 2);
                    resliceAxes.SetElement(0, 3, slicePos[0]);
                    resliceAxes.SetElement(1, 3, slicePos[1]);
                    resliceAxes.SetElement(2, 3, slicePos[2]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Identity rotation: output x, y and normal run along world +X, +Y and +Z. Like the other
        /// two SetAxesTo methods it zeroes the translation column, so callers write the position
        /// afterward.
        /// </summary>
        public void SetAxesToXY()
        {
            resliceAxes.SetElement(0, 0, 1);
            resliceAxes.SetElement(0, 1, 0);
            resliceAxes.SetElement(0, 2, 0);
            resliceAxes.SetElement(0, 3, 0);
            resliceAxes.SetElement(1, 0, 0);
            resliceAxes.SetElement(1, 1, 1);
            resliceAxes.SetElement(1, 2, 0);
            resliceAxes.SetElement(1, 3, 0);
            resliceAxes.SetElement(2, 0, 0);
            resliceAxes.SetElement(2, 1, 0);
            resliceAxes.SetElement(2, 2, 1);
            resliceAxes.SetElement(2, 3, 0);
            resliceAxes.SetElement(3, 0, 0);
            resliceAxes.SetElement(3, 1, 0);
            resliceAxes.SetElement(3, 2, 0);
            resliceAxes.SetElement(3, 3, 1);
        }

        /// <summary>
        /// Columns give output x along world -Y, output y along -Z and the normal along -X.
        /// </summary>
        public void SetAxesToYZ()
        {
            resliceAxes.SetElement(0, 0, 0);
            resliceAxes.SetElement(0, 1, 0);
            resliceAxes.SetElement(0, 2, -1);
            resliceAxes.SetElement(0, 3, 0);
            resliceAxes.SetElement(1, 0, -1);
            resliceAxes.SetElement(1, 1, 0);
            resliceAxes.SetElement(1, 2, 0);
            resliceAxes.SetElement(1, 3, 0);
            resliceAxes.SetElement(2, 0, 0);
            resliceAxes.SetElement(2, 1, -1);
            resliceAxes.SetElement(2, 2, 0);
            resliceAxes.SetElement(2, 3, 0);
            resliceAxes.SetElement(3, 0, 0);
            resliceAxes.SetElement(3, 1, 0);
            resliceAxes.SetElement(3, 2, 0);
            resliceAxes.SetElement(3, 3, 1);
        }

        /// <summary>
        /// Columns give output x along world +X, output y along -Z and the normal along +Y.
        /// </summary>
        public void SetAxesToXZ()
        {
            resliceAxes.SetElement(0, 0, 1);
            resliceAxes.SetElement(0, 1, 0);
            resliceAxes.SetElement(0, 2, 0);
            resliceAxes.SetElement(0, 3, 0);
            resliceAxes.SetElement(1, 0, 0);
            resliceAxes.SetElement(1, 1, 0);
            resliceAxes.SetElement(1, 2, 1);
            resliceAxes.SetElement(1, 3, 0);
            resliceAxes.SetElement(2, 0, 0);
            resliceAxes.SetElement(2, 1, -1);
            resliceAxes.SetElement(2, 2, 0);
            resliceAxes.SetElement(2, 3, 0);
            resliceAxes.SetElement(3, 0, 0);
            resliceAxes.SetElement(3, 1, 0);
            resliceAxes.SetElement(3, 2, 0);
            resliceAxes.SetElement(3, 3, 1);
        }

        /// <summary>
        /// SetImageData and Initialize are needed again before the next Update.
        /// </summary>
        public void ClearData()
        {
            imageReslice.RemoveAllInputs();
            imageData = null;
        }

        public vtkImageData GetInputData()
        {
            return imageData;
        }

        /// <summary>
        /// Writes all three coordinates into the matrix at once, unlike SetSliceNumber;
        /// currentSlice is not recomputed from the new position.
        /// </summary>
        public void SetPosition(double x, double y, double z)
        {
            slicePos[0] = x;
            slicePos[1] = y;
            slicePos[2] = z;

            resliceAxes.SetElement(0, 3, slicePos[0]);
            resliceAxes.SetElement(1, 3, slicePos[1]);
            resliceAxes.SetElement(2, 3, slicePos[2]);
            resliceAxes.SetElement(3, 3, 1);
        }
    }
}
