// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here).
using System;
using System.Runtime.InteropServices;

namespace Kitware.VTK
{
    public class vtkImageData : vtkDataSet
    {
        private int[] dimensions = new int[3];
        private IntPtr scalars = IntPtr.Zero;

        public static vtkImageData New()
        {
            return new vtkImageData();
        }

        public void SetDimensions(int x, int y, int z)
        {
            dimensions = new[] { x, y, z };
        }

        public int[] GetDimensions()
        {
            return (int[])dimensions.Clone();
        }

        /// <summary>Type codes: 3 unsigned char, 4 short.</summary>
        public void AllocateScalars(int dataType, int components)
        {
            int size = dataType == 3 ? 1 : 2;
            scalars = Marshal.AllocHGlobal(dimensions[0] * dimensions[1] * dimensions[2] * components * size);
        }

        public IntPtr GetScalarPointer()
        {
            return scalars;
        }

        public override double[] GetBounds()
        {
            return new double[] { 0, dimensions[0] - 1, 0, dimensions[1] - 1, 0, dimensions[2] - 1 };
        }
    }
}
