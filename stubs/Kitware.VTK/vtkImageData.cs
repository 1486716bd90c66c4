// Stand-in for Kitware's ActiViz .NET wrapper of VTK (a renderer, not rebuilt here): image data
// that owns real scalar memory (type codes 2 char, 3 unsigned char, 4 short, 5 unsigned short,
// 6 int, 7 unsigned int, 10 float, 11 double), laid out x fastest, components interleaved.
using System;
using System.Runtime.InteropServices;

namespace Kitware.VTK
{
    public class vtkImageData : vtkDataSet
    {
        private int[] extent = { 0, -1, 0, -1, 0, -1 };
        private double[] spacing = { 1, 1, 1 };
        private double[] origin = { 0, 0, 0 };
        private int scalarType = 11;
        private int components = 1;
        private IntPtr scalars = IntPtr.Zero;

        public static vtkImageData New()
        {
            return new vtkImageData();
        }

        ~vtkImageData()
        {
            Free();
        }

        public void SetDimensions(int x, int y, int z)
        {
            SetExtent(0, x - 1, 0, y - 1, 0, z - 1);
        }

        public int[] GetDimensions()
        {
            return new[] { extent[1] - extent[0] + 1, extent[3] - extent[2] + 1, extent[5] - extent[4] + 1 };
        }

        public void SetExtent(int x0, int x1, int y0, int y1, int z0, int z1)
        {
            extent = new[] { x0, x1, y0, y1, z0, z1 };
            Modified();
        }

        public int[] GetExtent()
        {
            return (int[])extent.Clone();
        }

        public void SetSpacing(double x, double y, double z)
        {
            spacing = new[] { x, y, z };
            Modified();
        }

        public double[] GetSpacing()
        {
            return (double[])spacing.Clone();
        }

        public void SetOrigin(double x, double y, double z)
        {
            origin = new[] { x, y, z };
            Modified();
        }

        public double[] GetOrigin()
        {
            return (double[])origin.Clone();
        }

        /// <summary>Writes the scalar type into the information that AllocateScalars reads.</summary>
        public static void SetScalarType(int type, vtkInformation info)
        {
            info.ScalarType = type;
        }

        public static void SetNumberOfScalarComponents(int n, vtkInformation info)
        {
            info.Components = n;
        }

        public int GetScalarType()
        {
            return scalarType;
        }

        public int GetNumberOfScalarComponents()
        {
            return components;
        }

        public void AllocateScalars(vtkInformation info)
        {
            AllocateScalars(info.ScalarType, info.Components);
        }

        /// <summary>Allocates (uninitialised) memory for the current extent.</summary>
        public void AllocateScalars(int dataType, int numComponents)
        {
            // Called first so that an unsupported type code throws before the old memory is freed;
            // unlike VTK, which also has other scalar types such as 64-bit integers, this stub
            // rejects every code outside its list.
            SizeOf(dataType);
            Free();
            scalarType = dataType;
            components = numComponents;
            int[] d = GetDimensions();
            scalars = Marshal.AllocHGlobal(Math.Max(1, d[0] * d[1] * d[2] * components * SizeOf(dataType)));
            Modified();
        }

        public IntPtr GetScalarPointer()
        {
            return scalars;
        }

        /// <summary>The value there; 0 outside the extent.</summary>
        public double GetScalarComponentAsDouble(int x, int y, int z, int component)
        {
            if (x < extent[0] || x > extent[1] || y < extent[2] || y > extent[3] || z < extent[4] || z > extent[5])
                return 0;
            return Read(Index(x, y, z) * components + component);
        }

        /// <summary>Minimum and maximum of component 0; 0..1 when there are no scalars.</summary>
        public double[] GetScalarRange()
        {
            int n = PointCount();
            if (scalars == IntPtr.Zero || n == 0)
                return new double[] { 0, 1 };
            double min = double.MaxValue, max = double.MinValue;
            for (int i = 0; i < n; i++)
            {
                double v = Read(i * components);
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }
            return new[] { min, max };
        }

        public void DeepCopy(vtkDataObject source)
        {
            // A source that is not image data throws InvalidCastException here, while VTK's
            // DeepCopy takes any data object.
            vtkImageData src = (vtkImageData)source;
            if (src == this)
                return;
            extent = src.GetExtent();
            spacing = src.GetSpacing();
            origin = src.GetOrigin();
            if (src.scalars == IntPtr.Zero)
            {
                Free();
                scalarType = src.scalarType;
                components = src.components;
                Modified();
                return;
            }
            AllocateScalars(src.scalarType, src.components);
            byte[] bytes = new byte[src.PointCount() * components * SizeOf(scalarType)];
            Marshal.Copy(src.scalars, bytes, 0, bytes.Length);
            Marshal.Copy(bytes, 0, scalars, bytes.Length);
        }

        /// <summary>
        /// With an empty extent, as on a new object, this gives the origin and the origin minus the
        /// spacing on each axis, where VTK gives its uninitialised bounds of 1 and -1. A negative
        /// spacing also leaves the minimum above the maximum here, which VTK puts in order.
        /// </summary>
        public override double[] GetBounds()
        {
            double[] b = new double[6];
            for (int i = 0; i < 3; i++)
            {
                b[2 * i] = origin[i] + extent[2 * i] * spacing[i];
                b[2 * i + 1] = origin[i] + extent[2 * i + 1] * spacing[i];
            }
            return b;
        }

        internal int PointCount()
        {
            int[] d = GetDimensions();
            return Math.Max(0, d[0]) * Math.Max(0, d[1]) * Math.Max(0, d[2]);
        }

        /// <summary>Flat point index of structured coordinates (inside the extent).</summary>
        private int Index(int x, int y, int z)
        {
            int[] d = GetDimensions();
            return ((z - extent[4]) * d[1] + (y - extent[2])) * d[0] + (x - extent[0]);
        }

        /// <summary>Value at a flat element index (point index times components plus component).</summary>
        internal unsafe double Read(int i)
        {
            void* p = scalars.ToPointer();
            switch (scalarType)
            {
                case 2: return ((sbyte*)p)[i];
                case 3: return ((byte*)p)[i];
                case 4: return ((short*)p)[i];
                case 5: return ((ushort*)p)[i];
                case 6: return ((int*)p)[i];
                case 7: return ((uint*)p)[i];
                case 10: return ((float*)p)[i];
                default: return ((double*)p)[i];
            }
        }

        /// <summary>Stores v at a flat element index, rounded and clamped for integer types.</summary>
        internal unsafe void Write(int i, double v)
        {
            void* p = scalars.ToPointer();
            switch (scalarType)
            {
                case 2: ((sbyte*)p)[i] = (sbyte)Clamp(v, sbyte.MinValue, sbyte.MaxValue); break;
                case 3: ((byte*)p)[i] = (byte)Clamp(v, byte.MinValue, byte.MaxValue); break;
                case 4: ((short*)p)[i] = (short)Clamp(v, short.MinValue, short.MaxValue); break;
                case 5: ((ushort*)p)[i] = (ushort)Clamp(v, ushort.MinValue, ushort.MaxValue); break;
                case 6: ((int*)p)[i] = (int)Clamp(v, int.MinValue, int.MaxValue); break;
                case 7: ((uint*)p)[i] = (uint)Clamp(v, uint.MinValue, uint.MaxValue); break;
                case 10: ((float*)p)[i] = (float)v; break;
                default: ((double*)p)[i] = v; break;
            }
        }

        private static double Clamp(double v, double min, double max)
        {
            return Math.Max(min, Math.Min(max, Math.Round(v)));
        }

        private static int SizeOf(int type)
        {
            switch (type)
            {
                case 2:
                case 3: return 1;
                case 4:
                case 5: return 2;
                case 6:
                case 7:
                case 10: return 4;
                case 11: return 8;
                default: throw new ArgumentException("unsupported scalar type " + type);
            }
        }

        private void Free()
        {
            if (scalars != IntPtr.Zero)
                Marshal.FreeHGlobal(scalars);
            scalars = IntPtr.Zero;
        }
    }
}
