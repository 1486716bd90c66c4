/*
 * Loads one DICOM file as a single-layer volume. InitByFilePath opens it, InitParas copies size,
 * spacing and rescale values out of a DcmParam, and Create3dDiocmData turns the first frame into a
 * row-reversed short array in DicomData. The second step reads fields the first one sets, so they
 * must run in that order. The dataset is kept and returned by GetDicomList as a one-item list, and
 * Dispose releases only the pixel array.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dicom;
using Dicom.Imaging;

namespace Melvevan.WS.Renderer
{
    public class DicomDataScout : IDisposable
    {

        private double _rescaleSlope;

        private double _rescaleIntercept;

        private ushort _pixelRepresentation;

        private ushort _bitNum;

        private string _modality;

        DicomDataset dicomDataset;

        private DcmParam dcmInfor;

        public int Width { get; set; }
        public int Height { get; set; }
        public int Layer { get; set; }

        public string PatientName { get; set; }
        public float SpacingX { get; set; }

        public float SpacingY { get; set; }

        public float SpacingZ { get; set; }

        public short[] DicomData { get; set; }

        /// <summary>
        /// Defaults to 1 and is overwritten from the dataset by InitParas.
        /// </summary>
        public int SamplesPerPixel = 1;

        public void InitByFilePath(string filePath)
        {
            dicomDataset = DicomFile.Open(filePath).Dataset;
            InitParas(dicomDataset);
            Create3dDiocmData(dicomDataset);
        }

        /// <summary>
        /// 初始化参数，包括数据组织参数等
        /// </summary>
        /// <param name="dataset">数据集</param>
        private void InitParas(DicomDataset dataset)
        {
            dcmInfor = new DcmParam(dataset);
            Width = dcmInfor.Columns;
            Height = dcmInfor.Rows;
            SamplesPerPixel = dcmInfor.SamplesPerPixel;
            Layer = 1;
            // DICOM Pixel Spacing lists row spacing first and column spacing second, so X takes
            // entry 1 and Y entry 0; an empty array falls back to 1.
            SpacingX = dcmInfor.PixelSpacing.Length<1?1:dcmInfor.PixelSpacing[1];
            SpacingY = dcmInfor.PixelSpacing.Length < 1 ? 1 : dcmInfor.PixelSpacing[0];
            // Fixed values, since the volume always has exactly one layer.
            SpacingZ = 0.1f;
            _rescaleSlope = dcmInfor.RescaleSlope;
            _rescaleIntercept = dcmInfor.RescaleIntercept;
            _pixelRepresentation = dcmInfor.PixelRepresentation;
            _bitNum = dcmInfor.BitsAllocated;
            _modality = dcmInfor.Modality;
            PatientName = dcmInfor.PatientName;
        }

        /// <summary>
        /// 从三维文件获取数据
        /// </summary>
        /// <param name="dataset">dicom文件</param>
        private void Create3dDiocmData(DicomDataset dataset)
        {
            // 处理dicom数据
            var pixelData = DicomPixelData.Create(dataset, false);
            var frame = pixelData.GetFrame(0);
            var dicomRawData = frame.Data;
            int step = _bitNum / 8;
            // Throws before any buffer is allocated if the frame holds fewer bytes than the image
            // needs.
            CheckFrameLength(step, dicomRawData.Length);

            DicomData = new Int16[Width * Height * Layer * SamplesPerPixel];
            // 开辟空间作为缓存
            var bottomUpData = new byte[Width * Height * SamplesPerPixel * step];
            // 行顺序
            Parallel.For(0, Height, (i) =>
            {
                // Source row i is written to row Height − 1 − i, reversing the row order.
                Buffer.BlockCopy(dicomRawData, i * Width * SamplesPerPixel * step, bottomUpData, (Height - i - 1) * SamplesPerPixel * Width * step, Width * SamplesPerPixel * step);
            });

            var data = new short[Width * Height * SamplesPerPixel];
            if (SamplesPerPixel == 3 || _bitNum == 8)
            {
                // 直接转换
                Parallel.For(0, bottomUpData.Length, j =>
                {
                    data[j] = bottomUpData[j];
                });
            }
            else if (_bitNum <= 16)
            {
                // PET的数据需要做偏移
                if (_modality.ToUpper().Equals("PT"))
                {
                    // PT samples are shifted down by 32768 instead of rescaled: 0 becomes −32768,
                    // 32768 becomes 0 and 65535 becomes 32767.
                    var unsignedData = new ushort[Width * Height * SamplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, j =>
                    {
                        // 需要进行偏移
                        data[j] = (short)(unsignedData[j] - 32768);
                    });
                }
                else if (_pixelRepresentation == 0)
                {
                    var unsignedData = new ushort[Width * Height * SamplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    // Example: a stored 1000 with slope 1 and intercept −1024 becomes −24.
                    Parallel.For(0, unsignedData.Length, i =>
                    {
                        // 需要进行偏移
                        data[i] = (short)(unsignedData[i] * _rescaleSlope + _rescaleIntercept);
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
            // The count is in bytes, two per short; with Layer at 1 this fills DicomData exactly.
            Buffer.BlockCopy(data, 0, DicomData, 0, data.Length * 2);
        }

        private void CheckFrameLength(int step, int available)
        {
            if (Width <= 0 || Height <= 0 || SamplesPerPixel <= 0 || step <= 0)
            {
                throw new Exception("Invalid image dimensions");
            }
            long length = (long)Width * Height * Layer * SamplesPerPixel * step;
            if (length > available || length > int.MaxValue)
            {
                throw new Exception("Pixel data is shorter than the image dimensions");
            }
        }

        public DcmParam GetDcmInfor()
        {
            return dcmInfor;
        }

        public List<DicomDataset> GetDicomList()
        {
            return new List<DicomDataset> { dicomDataset };
        }

        private bool _disposed;

        /// <summary>
        /// Requests a full garbage collection right after the pixel array is dropped.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing; only DicomData is released, while dicomDataset and dcmInfor
            // stay referenced.
            if (_disposed) return;
            if (disposing)
            {
                this.DicomData = null;
            }
            _disposed = true;
        }

    }


}
