// Replacement for fo-dicom 4 (small, own code): the native pixel bytes of a data set's frames.
using System;

namespace Dicom.Imaging
{
    /// <summary>The pixel data of a data set, cut into frames of Rows x Columns x SamplesPerPixel samples.</summary>
    public class DicomPixelData
    {
        private readonly byte[] data;
        private readonly int frameLength;

        private DicomPixelData(byte[] data, int frameLength)
        {
            this.data = data;
            this.frameLength = frameLength;
        }

        /// <summary>Reads the pixel data the data set holds; compressed (encapsulated) pixel data is not read.</summary>
        public static DicomPixelData Create(DicomDataset dataset, bool newPixelData = false)
        {
            if (newPixelData)
                throw new NotSupportedException("Only pixel data that a data set holds is read");
            var element = dataset.Find(DicomTag.PixelData) ?? throw new InvalidOperationException("The data set has no pixel data");
            if (element.Data == null)
                throw new NotSupportedException("Compressed pixel data is not decoded");
            int length = dataset.GetSingleValueOrDefault(DicomTag.Rows, 0) * dataset.GetSingleValueOrDefault(DicomTag.Columns, 0)
                * dataset.GetSingleValueOrDefault(DicomTag.SamplesPerPixel, 1) * dataset.GetSingleValueOrDefault(DicomTag.BitsAllocated, 8) / 8;
            return new DicomPixelData(element.Data, length);
        }

        /// <summary>The bytes of one frame, fewer when the pixel data ends inside it.</summary>
        public DicomFrame GetFrame(int frame)
        {
            long start = (long)frame * frameLength;
            if (frame < 0 || start >= data.Length)
                throw new ArgumentOutOfRangeException(nameof(frame), "The pixel data has no such frame");
            var bytes = new byte[Math.Min(frameLength, data.Length - start)];
            Buffer.BlockCopy(data, (int)start, bytes, 0, bytes.Length);
            return new DicomFrame(bytes);
        }
    }

    /// <summary>One frame's bytes.</summary>
    public class DicomFrame
    {
        internal DicomFrame(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
