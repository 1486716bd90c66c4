/*
 * Converts the first frame of a DICOM dataset into a row-reversed short buffer, and can turn such
 * a buffer by a multiple of 90 degrees. UpdateDicomData copies the raw rows in reverse order. It
 * then widens or reinterprets the samples by bits allocated, modality and pixel representation,
 * applying rescale slope and intercept only to unsigned non-PT data. FlipDicomData takes that
 * buffer with its width and height and returns a new one, with the dimensions swapped for quarter
 * turns.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Dicom;
using Dicom.Imaging;

namespace Melvevan.WS.Renderer
{
    public class DicomDataHelper
    {
        public static short[] UpdateDicomData(DicomDataset dicom, int width, int height, int samplesPerPixel, int bitsAllocated, int pixelRepresentation, double rescaleSlope, double rescaleIntercept, string modality)
        {
            // 处理dicom数据
            var pixelData = DicomPixelData.Create(dicom);
            // Only frame 0 is read, so later frames of a multi-frame dataset are ignored.
            var frame = pixelData.GetFrame(0);
            var rawData = frame.Data;
            int step = bitsAllocated / 8;
            // GetFrameLength throws before any copy if a dimension is not positive or the frame
            // holds fewer bytes than width × height × samples × bytes per sample.
            var bottomUpData = new byte[GetFrameLength(width, height, samplesPerPixel, step, rawData.Length)];
            // 行顺序
            Parallel.For(0, height, (i) =>
            {
                // Source row i becomes row height − 1 − i, so the first stored row ends up last;
                // the rows don't overlap, so the copies can run in parallel.
                Buffer.BlockCopy(rawData, i * width * samplesPerPixel * step, bottomUpData, (height - i - 1) * width * samplesPerPixel * step, width * samplesPerPixel * step);
            });
            // 实际数据
            var data = new short[width * height * samplesPerPixel];
            // 8位
            if (samplesPerPixel == 3 || bitsAllocated == 8)
            {
                // 直接转换
                Parallel.For(0, bottomUpData.Length, j =>
                {
                    // Each byte becomes one short value from 0 to 255; three-sample data takes
                    // this path whatever bitsAllocated says.
                    data[j] = bottomUpData[j];
                });
            }
            // 大于8位
            else if (bitsAllocated <= 16)
            {
                // PT data is read as unsigned 16-bit values and cast straight to short, with no
                // rescale applied.
                if (modality.ToUpper().Equals("PT"))
                {
                    var unsignedData = new ushort[width * height * samplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, j =>
                    {
                        data[j] = (short)(unsignedData[j]);
                    });
                }
                // 无符号数据
                else if (pixelRepresentation == 0)
                {
                    // Example: a stored 1000 with slope 1 and intercept −1024 becomes −24.
                    var unsignedData = new ushort[width * height * samplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, i =>
                    {
                        // 需要进行偏移
                        data[i] = (short)(unsignedData[i] * rescaleSlope + rescaleIntercept);
                    });
                }
                else
                {
                    // 有符号数据
                    Buffer.BlockCopy(bottomUpData, 0, data, 0, bottomUpData.Length);
                }
            }
            else
            {
                throw new Exception("Bits Allocated is more than 16");
            }
            return data;
        }

        private static int GetFrameLength(int width, int height, int samplesPerPixel, int step, int available)
        {
            if (width <= 0 || height <= 0 || samplesPerPixel <= 0 || step <= 0)
            {
                throw new Exception("Invalid image dimensions");
            }
            // The product is formed in long, so sizes above int.MaxValue are caught instead of
            // overflowing.
            long length = (long)width * height * samplesPerPixel * step;
            if (length > available || length > int.MaxValue)
            {
                throw new Exception("Pixel data is shorter than the image dimensions");
            }
            return (int)length;
        }

        public static short[] FlipDicomData(short[] dicomData, int width, int height, int samplesPerPixel, string position)
        {
            var dicomDataFlip = new short[width * height * samplesPerPixel];
            int cos = 1;
            int sin = 0;
            // P is tested first and gives a half turn (cos −1); otherwise L or R give a quarter
            // turn with sine +1 or −1. Any other string copies the pixels unchanged, and a string
            // holding both P and L turns 180 degrees.
            if (position.Contains("P"))
            {
                cos = -1;
            }
            else if (position.Contains("L"))
            {
                sin = 1;
                cos = 0;
            }
            else if (position.Contains("R"))
            {
                sin = -1;
                cos = 0;
            }
            Parallel.For(0, height, (y) =>
            {
                Parallel.For(0, width, (x) =>
                {
                    for (int i = 0; i < samplesPerPixel; i++)
                    {
                        // Pixels are rotated about the centre ((width-1)/2, (height-1)/2), in doubled
                        // coordinates so that the centre of an even side stays whole.
                        int newX = (2 * x - width + 1) * cos - (2 * y - height + 1) * sin;
                        int newY = (2 * x - width + 1) * sin + (2 * y - height + 1) * cos;
                        if (cos == 0)
                        {
                            // For quarter turns the output is height pixels wide and width rows
                            // tall. Example: width 4, height 2, L: pixel (0,0) has doubled offsets
                            // (−3, −1), maps to (1, −3) and lands at column 1, row 0, index 1.
                            dicomDataFlip[((newX + height - 1) / 2 + (newY + width - 1) / 2 * height) * samplesPerPixel + i] = dicomData[(x + y * width) * samplesPerPixel + i];
                        }
                        else
                        {
                            // Example for P with width 4 and height 2: pixel (0,0) maps to doubled
                            // (3, 1), which is column 3, row 1, the last pixel at index 7.
                            dicomDataFlip[((newX + width - 1) / 2 + (newY + height - 1) / 2 * width) * samplesPerPixel + i] = dicomData[(x + y * width) * samplesPerPixel + i];
                        }
                    }
                });
            });
            return dicomDataFlip;
        }
    }
}
