// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): cuts the input
// volume along the reslice axes (columns 0-2 the output x, y, z directions, column 3 the plane
// centre, in the volume's world coordinates). The output covers the volume's bounds seen in those
// axes (origin at their minimum, z at the plane when 2D), spacing along each axis from the input
// spacing; each point blends (mean, max or min) the nearest voxels met across the slab thickness
// along the normal, and takes the background level where none is inside the volume.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kitware.VTK
{
    public class vtkImageSlabReslice : vtkAlgorithm
    {
        private readonly vtkImageData output = new vtkImageData();
        private vtkMatrix4x4 resliceAxes;
        private int outputDimensionality = 3;
        private int blendMode = 2;
        private double slabThickness = 10;
        private double backgroundLevel;

        public static vtkImageSlabReslice New()
        {
            return new vtkImageSlabReslice();
        }

        public void SetResliceAxes(vtkMatrix4x4 axes)
        {
            resliceAxes = axes;
            Modified();
        }

        public void SetOutputDimensionality(int d)
        {
            outputDimensionality = d;
            Modified();
        }

        /// <summary>Sampling stays nearest.</summary>
        public void SetInterpolationModeToLinear()
        {
            Modified();
        }

        public void SetBlendModeToMin()
        {
            blendMode = 0;
            Modified();
        }

        public void SetBlendModeToMax()
        {
            blendMode = 1;
            Modified();
        }

        public void SetBlendModeToMean()
        {
            blendMode = 2;
            Modified();
        }

        public void SetSlabThickness(double t)
        {
            slabThickness = t;
            Modified();
        }

        public void SetBackgroundLevel(double v)
        {
            backgroundLevel = v;
            Modified();
        }

        public vtkImageData GetOutput()
        {
            return output;
        }

        public override vtkDataObject GetOutputDataObject(int port)
        {
            return output;
        }

        protected override void Execute()
        {
            vtkImageData input = (vtkImageData)GetInputDataObject(0);
            double[,] r = new double[3, 3];
            double[] centre = new double[3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                    r[i, j] = resliceAxes == null ? (i == j ? 1 : 0) : resliceAxes.GetElement(i, j);
                centre[i] = resliceAxes == null ? 0 : resliceAxes.GetElement(i, 3);
            }
            double[,] inverse = Invert(r);
            double[] inOrigin = input.GetOrigin(), inSpacing = input.GetSpacing();
            int[] inExtent = input.GetExtent();

            // Output spacing, origin and size from the input's corners in reslice coordinates.
            double[] spacing = new double[3], origin = new double[3];
            int[] size = new int[3];
            for (int a = 0; a < 3; a++)
            {
                double s = Math.Sqrt(Enumerable.Range(0, 3).Sum(j => Math.Pow(r[j, a] * inSpacing[j], 2)));
                spacing[a] = s > 0 ? s : 1;
                double min = double.MaxValue, max = double.MinValue;
                for (int corner = 0; corner < 8; corner++)
                {
                    double local = 0;
                    for (int j = 0; j < 3; j++)
                    {
                        double w = inOrigin[j] + inExtent[2 * j + ((corner >> j) & 1)] * inSpacing[j];
                        local += inverse[a, j] * (w - centre[j]);
                    }
                    min = Math.Min(min, local);
                    max = Math.Max(max, local);
                }
                origin[a] = min;
                size[a] = (int)Math.Floor((max - min) / spacing[a] + 0.5) + 1;
            }
            if (outputDimensionality == 2)
            {
                origin[2] = 0;
                size[2] = 1;
            }

            int components = input.GetNumberOfScalarComponents();
            output.SetExtent(0, size[0] - 1, 0, size[1] - 1, 0, size[2] - 1);
            output.SetSpacing(spacing[0], spacing[1], spacing[2]);
            output.SetOrigin(origin[0], origin[1], origin[2]);
            output.AllocateScalars(input.GetScalarType(), components);

            // The sample count across the slab comes from the output's z spacing here, whereas
            // VTK's vtkImageSlabReslice spaces its slab samples by its own slab resolution
            // setting.
            int samples = Math.Max(1, (int)Math.Round(slabThickness / spacing[2]));
            int[] inDims = input.GetDimensions();
            List<double>[] values = Enumerable.Range(0, components).Select(c => new List<double>()).ToArray();
            int index = 0;
            for (int k = 0; k < size[2]; k++)
                for (int j = 0; j < size[1]; j++)
                    for (int i = 0; i < size[0]; i++)
                    {
                        foreach (List<double> v in values)
                            v.Clear();
                        for (int s = 0; s < samples; s++)
                        {
                            double[] local = { origin[0] + i * spacing[0], origin[1] + j * spacing[1], origin[2] + k * spacing[2] + (s - (samples - 1) / 2.0) * spacing[2] };
                            int[] voxel = new int[3];
                            bool inside = true;
                            for (int a = 0; a < 3; a++)
                            {
                                double w = centre[a] + r[a, 0] * local[0] + r[a, 1] * local[1] + r[a, 2] * local[2];
                                voxel[a] = (int)Math.Floor((w - inOrigin[a]) / inSpacing[a] + 0.5) - inExtent[2 * a];
                                inside &= voxel[a] >= 0 && voxel[a] < inDims[a];
                            }
                            if (!inside)
                                continue;
                            int flat = ((voxel[2] * inDims[1] + voxel[1]) * inDims[0] + voxel[0]) * components;
                            for (int c = 0; c < components; c++)
                                values[c].Add(input.Read(flat + c));
                        }
                        for (int c = 0; c < components; c++)
                            output.Write(index++, values[c].Count == 0 ? backgroundLevel : Blend(values[c]));
                    }
        }

        private double Blend(List<double> values)
        {
            return blendMode == 0 ? values.Min() : blendMode == 1 ? values.Max() : values.Average();
        }

        private static double[,] Invert(double[,] m)
        {
            double det = m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1])
                - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0])
                + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
            double[,] inv = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    // Cofactor of m[j, i] over the determinant.
                    int r0 = (j + 1) % 3, r1 = (j + 2) % 3, c0 = (i + 1) % 3, c1 = (i + 2) % 3;
                    inv[i, j] = (m[r0, c0] * m[r1, c1] - m[r0, c1] * m[r1, c0]) / det;
                }
            return inv;
        }
    }
}
