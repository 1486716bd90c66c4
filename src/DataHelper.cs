/*
 * Builds VTK image volumes from managed byte or short buffers, creates empty volumes of a given
 * size, and copies voxel values back into managed arrays. Every builder follows the same sequence:
 * set dimensions, record the scalar type and component count in a vtkInformation, set spacing and
 * a zero origin, allocate, and then write through the scalar pointer. The buffer must be allocated
 * before that pointer is taken. Voxel counts are dims[0]*dims[1]*dims[2], multiplied by 3 for
 * color volumes. Further helpers extract a largest-piece isosurface, project point lists onto a
 * plane with integer rounding, and build points from a planar float array.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class DataHelper
    {
        /// <summary>
        /// VTK标量类型：unsigned char
        /// </summary>
        private const int VtkUnsignedChar = 3;

        /// <summary>
        /// VTK标量类型：short
        /// </summary>
        private const int VtkShort = 4;

        /// <summary>
        /// 生成vtkImageData，并已填充数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <returns></returns>
        public static vtkImageData ByteToImage(ref byte[] data, int[] dims, double[] spacing)
        {
            // The vtkInformation carries only the scalar type and component count into
            // AllocateScalars, so both must be set on it before AllocateScalars is called.
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();

            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            vtkImageData.SetScalarType(VtkUnsignedChar, volInf);
            vtkImageData.SetNumberOfScalarComponents(1, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            outVol.AllocateScalars(volInf);

            IntPtr volumePtr = outVol.GetScalarPointer();
            // Copies one byte per voxel into the VTK-owned buffer in VTK's x-fastest, then y, then
            // z order. data must hold at least dims[0]*dims[1]*dims[2] bytes, or Marshal.Copy
            // throws. For example, 256×256×100 needs 6,553,600 bytes.
            Marshal.Copy(data, 0, volumePtr, dims[0] * dims[1] * dims[2]);
            return outVol;
        }

        /// <summary>
        /// 生成vtkImageData，并已填充数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <returns></returns>
        public static vtkImageData ByteToImageColor(ref byte[] data, int[] dims, double[] spacing)
        {
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();

            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            vtkImageData.SetScalarType(VtkUnsignedChar, volInf);
            // Three unsigned-char components per voxel, stored interleaved, so each voxel takes
            // three consecutive bytes.
            vtkImageData.SetNumberOfScalarComponents(3, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            outVol.AllocateScalars(volInf);

            IntPtr volumePtr = outVol.GetScalarPointer();
            // The byte count is the voxel count times 3. For example, dims 4×4×2 give 32 voxels
            // and so 96 bytes.
            Marshal.Copy(data, 0, volumePtr, dims[0] * dims[1] * dims[2] * 3);
            return outVol;
        }

        /// <summary>
        /// 生成vtkImageData，并已填充数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <returns></returns>
        public static vtkImageData ShortToImage(short[] data, int[] dims, double[] spacing)
        {
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();

            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            vtkImageData.SetScalarType(VtkShort, volInf);
            vtkImageData.SetNumberOfScalarComponents(1, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            outVol.AllocateScalars(volInf);

            IntPtr volumePtr = outVol.GetScalarPointer();
            // Marshal.Copy counts short elements here rather than bytes, so the same voxel product
            // moves twice as many bytes as in ByteToImage.
            Marshal.Copy(data, 0, volumePtr, dims[0] * dims[1] * dims[2]);
            return outVol;
        }

        /// <summary>
        /// 生成vtkImageData，并已填充数据
        /// </summary>
        /// <param name="datas">数据集</param>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <returns></returns>
        public static unsafe vtkImageData ShortToImage(List<short[]> datas, int[] dims, double[] spacing)
        {
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();

            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            vtkImageData.SetScalarType(VtkShort, volInf);
            vtkImageData.SetNumberOfScalarComponents(1, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            outVol.AllocateScalars(volInf);

            // Raw pointer into the allocated short buffer. Writes through it are not
            // range-checked, so the combined length of all arrays in datas must not exceed the
            // voxel count.
            short* volumePtr = (short*)outVol.GetScalarPointer().ToPointer();
            int count = 0;
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Length; j++)
                {
                    // Each element lands at its index within its own array plus the offset of that
                    // array.
                    volumePtr[j + count] = datas[i][j];
                }
                // count is the running offset where the next array starts, so arrays are laid end
                // to end in list order. For example, two slices of 512*512 shorts start at 0 and
                // at 262,144. An empty list writes nothing.
                count += datas[i].Length;
            }
            return outVol;
        }

        /// <summary>
        /// 生成vtkImageData
        /// </summary>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <param name="type">标量类型</param>
        /// <returns></returns>
        public static vtkImageData CreateImageData(int[] dims, double[] spacing, int type)
        {
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();
            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            // type is a raw VTK scalar type code, such as the VtkShort or VtkUnsignedChar
            // constants. The volume has one component, and this method writes no values.
            vtkImageData.SetScalarType(type, volInf);
            vtkImageData.SetNumberOfScalarComponents(1, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            outVol.AllocateScalars(volInf);
            return outVol;
        }

        /// <summary>
        /// 生成三通道彩色vtkImageData
        /// </summary>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <returns></returns>
        public static vtkImageData CreateColorData(int[] dims, double[] spacing)
        {
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();
            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            vtkImageData.SetScalarType(VtkUnsignedChar, volInf);
            vtkImageData.SetNumberOfScalarComponents(3, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            // Allocated but not filled here; callers write three bytes per voxel.
            outVol.AllocateScalars(volInf);
            return outVol;
        }

        /// <summary>
        /// 生成byte类型的vtkImageData
        /// </summary>
        /// <param name="dims">长度为3的数组，分别表示xyz方向的大小</param>
        /// <param name="spacing">长度为3的数组，分别表示xyz方向的密度</param>
        /// <param name="initialize">是否填充0</param>
        /// <returns></returns>
        public static vtkImageData CreateByteData(int[] dims, double[] spacing, bool initialize = false)
        {
            vtkInformation volInf = vtkInformation.New();
            vtkImageData outVol = vtkImageData.New();
            outVol.SetDimensions(dims[0], dims[1], dims[2]);
            vtkImageData.SetScalarType(VtkUnsignedChar, volInf);
            vtkImageData.SetNumberOfScalarComponents(1, volInf);
            outVol.SetSpacing(spacing[0], spacing[1], spacing[2]);
            outVol.SetOrigin(0.0, 0.0, 0.0);
            outVol.AllocateScalars(volInf);
            if(initialize)
            {
                // Zeroing works on a managed copy of one byte per voxel, which is then copied
                // back, so after this branch every voxel is 0. When initialize is false, this
                // method writes no values.
                var subData = GetByteArray(outVol);
                subData.Count();
                //fill in 0
                for (int ii = 0; ii < subData.Count(); ii++)
                {
                    subData[ii] = 0;
                }
                Marshal.Copy(subData, 0, outVol.GetScalarPointer(), subData.Count());
            }
            return outVol;
        }

        /// <summary>
        /// 计算等值面
        /// </summary>
        /// <param name="img">数据</param>
        /// <returns></returns>
        public static vtkPolyData SurfaceReconstruction(vtkImageData img)
        {
            // Each stage is updated before its output is handed on, because SetInputData passes
            // the produced data object rather than linking the stages.
            vtkContourFilter contour = vtkContourFilter.New();
            contour.SetInputData(img);
            // A single contour at 0.5 places the surface halfway between values 0 and 1, so a 0/1
            // mask yields the boundary of its 1-valued voxels.
            contour.SetValue(0, 0.5);
            contour.Update();

            vtkDecimatePro isoDecimate = vtkDecimatePro.New();
            isoDecimate.SetInputData(contour.GetOutput());
            // Asks the decimator to remove about 60% of the triangles. For example, about 100,000
            // triangles in give about 40,000 out.
            isoDecimate.SetTargetReduction(0.6);
            isoDecimate.Update();

            vtkPolyDataConnectivityFilter conn = vtkPolyDataConnectivityFilter.New();
            conn.SetInputData(isoDecimate.GetOutput());
            // Only the largest connected piece of the decimated surface is returned; smaller
            // separate pieces are dropped.
            conn.SetExtractionModeToLargestRegion();
            conn.Update();

            return conn.GetOutput();
        }

        /// <summary>
        /// 投影点
        /// </summary>
        /// <param name="linePoints">理想顶点</param>
        /// <param name="nor">法向方向</param>
        /// <param name="pa">平面上任意点</param>
        /// <returns></returns>
        public static vtkPoints ProjectPoints(vtkPoints linePoints, double[] nor, double[] pa)
        {
            vtkPoints points = vtkPoints.New();
            int count = (int)linePoints.GetNumberOfPoints();
            // Holds the last inserted point. It is seeded with a fixed triple, so the first point
            // is inserted unless it rounds to exactly these coordinates.
            double[] old = new double[3] { 1000, 10000, 10000 };
            for (int i = 0; i < count; i++)
            {
                double[] point = linePoints.GetPoint(i);
                //点(x,y,z),平面法向量(A,B,C) 经过平面上的点(x0,y0,z0)
                //x=((A^2+C^2+B^2)x0 -AB(y-y0)-AC(z-z0)+A^2x)/(A^2+C^2+B^2)
                //y=((A^2+C^2+B^2)y0 -AB(x-x0)-BC(z-z0)+B^2y)/(A^2+C^2+B^2)
                //z=((A^2+C^2+B^2)z0 -AC(x-x0)-BC(y-y0)+C^2z)/(A^2+C^2+B^2)
                double[] newPoints = new double[3];
                // Orthogonal projection of the point onto the plane through pa with normal nor,
                // expanded per axis. nor need not be unit length, but an all-zero normal divides
                // by zero. For example, nor (0,0,2), pa (0,0,5) and point (1.4,2.6,9) give
                // (1.4,2.6,5).
                newPoints[0] = (nor[0] * nor[1] * pa[1] + nor[1] * nor[1] * point[0] - nor[0] * nor[1] * point[1] + nor[0] * nor[2] * pa[2] + nor[2] * nor[2] * point[0] - nor[0] * nor[2] * point[2] + nor[0] * nor[0] * pa[0]) / (nor[0] * nor[0] + nor[1] * nor[1] + nor[2] * nor[2]);
                newPoints[1] = (nor[1] * nor[2] * pa[2] + nor[2] * nor[2] * point[1] - nor[1] * nor[2] * point[2] + nor[1] * nor[0] * pa[0] + nor[0] * nor[0] * point[1] - nor[0] * nor[1] * point[0] + nor[1] * nor[1] * pa[1]) / (nor[0] * nor[0] + nor[1] * nor[1] + nor[2] * nor[2]);
                newPoints[2] = (nor[0] * pa[0] * nor[2] + nor[0] * nor[0] * point[2] - nor[0] * point[0] * nor[2] + nor[1] * pa[1] * nor[2] + nor[1] * nor[1] * point[2] - nor[1] * point[1] * nor[2] + nor[2] * nor[2] * pa[2]) / (nor[0] * nor[0] + nor[1] * nor[1] + nor[2] * nor[2]);

                //四舍五入
                newPoints[0] = Math.Floor(newPoints[0] + 0.5);
                // Floor(v+0.5) rounds halves upward, so 2.5 becomes 3 and -2.5 becomes -2. The
                // example above becomes (1,3,5).
                newPoints[1] = Math.Floor(newPoints[1] + 0.5);
                newPoints[2] = Math.Floor(newPoints[2] + 0.5);

                //插入点
                if (old[0] != newPoints[0] || old[1] != newPoints[1] || old[2] != newPoints[2])
                {
                    old[0] = newPoints[0];
                    old[1] = newPoints[1];
                    old[2] = newPoints[2];

                    points.InsertNextPoint(newPoints[0], newPoints[1], newPoints[2]);
                }
            }

            return points;
        }

        /// <summary>
        /// 按矫正数据与像素间距计算点
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public static vtkPoints GetPointsByArray(float[] line, double[] spacing)
        {
            // line is planar: all x values, then all y values, then all z values. Integer division
            // drops any trailing values when the length is not a multiple of 3.
            int pointCount = line.Length / 3;
            vtkPoints points = vtkPoints.New();
            for (int i = 0; i < pointCount; i++)
            {
                // For example, 6 floats [x0,x1,y0,y1,z0,z1] give pointCount 2, and point 1 reads
                // indices 1, 3 and 5, each scaled by the spacing of its axis.
                points.InsertNextPoint(line[i] * spacing[0], line[i + pointCount] * spacing[1], line[i + pointCount * 2] * spacing[2]);
            }

            return points;
        }

        /// <summary>
        /// Utf16转换成Utf8
        /// </summary>
        /// <param name="utf16String"></param>
        /// <returns></returns>
        public static string Utf16ToUtf8(string utf16String)
        {
            // 将你需要编码的字符串转为Unicode编码（UTF-16）
            byte[] utf16Bytes = Encoding.Unicode.GetBytes(utf16String);
            // 将Unicode编码（UTF-16）转为Utf8编码
            byte[] utf8Bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, utf16Bytes);
            return Encoding.Default.GetString(utf8Bytes);
        }

        /// <summary>
        /// 获取图像中的short数组
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static short[] GetShortArray(vtkImageData img)
        {
            int[] dims = img.GetDimensions();
            // Assumes a single-component short volume: one short is read per voxel, in VTK's
            // x-fastest order.
            short[] scalar = new short[dims[0] * dims[1] * dims[2]];
            Marshal.Copy(img.GetScalarPointer(), scalar, 0, dims[0] * dims[1] * dims[2]);
            return scalar;
        }

        /// <summary>
        /// 获取图像中的byte数组
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static byte[] GetByteArray(vtkImageData img)
        {
            int[] dims = img.GetDimensions();
            // Reads one byte per voxel, so for a three-component color volume only the first third
            // of its bytes comes back. CreateByteData relies on this for one-component volumes.
            byte[] scalar = new byte[dims[0] * dims[1] * dims[2]];
            Marshal.Copy(img.GetScalarPointer(), scalar, 0, dims[0] * dims[1] * dims[2]);
            return scalar;
        }
    }
}
