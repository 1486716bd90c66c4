using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dicom;

namespace Melvevan.WS.Renderer.Tests
{
    /// <summary>
    /// Writes small DICOM Part 10 files for the tests. An element is (tag, VR, value); the value is a
    /// string for text VRs (several values joined by '\'), a number (ushort, short, uint, int, float,
    /// double) for binary VRs, a byte[] written as it is, or for SQ an array of items, each a list of
    /// elements.
    /// </summary>
    internal static class DicomTestFiles
    {
        public const string ExplicitVRLittleEndian = "1.2.840.10008.1.2.1";
        public const string ImplicitVRLittleEndian = "1.2.840.10008.1.2";

        private static readonly string[] LongVRs = { "OB", "OW", "SQ", "UN", "UT" };

        /// <summary>Writes the file: preamble, "DICM", the meta group, the elements in tag order, then the
        /// pixels as Pixel Data (OW) when given.</summary>
        public static void Write(string path, IEnumerable<(DicomTag Tag, string VR, object Value)> elements,
            byte[] pixels = null, string transferSyntax = ExplicitVRLittleEndian)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new byte[128]);
                writer.Write(Encoding.ASCII.GetBytes("DICM"));
                WriteElement(writer, (DicomTag.TransferSyntaxUID, "UI", transferSyntax), false);
                var all = pixels == null ? elements : elements.Append((DicomTag.PixelData, "OW", pixels));
                WriteElements(writer, all, transferSyntax == ImplicitVRLittleEndian);
            }
        }

        /// <summary>The elements that describe an image of one frame.</summary>
        public static List<(DicomTag Tag, string VR, object Value)> ImageElements(ushort rows, ushort columns,
            ushort samplesPerPixel = 1, ushort bitsAllocated = 16, ushort pixelRepresentation = 1)
        {
            return new List<(DicomTag, string, object)>
            {
                (DicomTag.SamplesPerPixel, "US", samplesPerPixel),
                (DicomTag.PhotometricInterpretation, "CS", samplesPerPixel == 3 ? "RGB" : "MONOCHROME2"),
                (DicomTag.Rows, "US", rows),
                (DicomTag.Columns, "US", columns),
                (DicomTag.BitsAllocated, "US", bitsAllocated),
                (DicomTag.BitsStored, "US", bitsAllocated),
                (DicomTag.HighBit, "US", (ushort)(bitsAllocated - 1)),
                (DicomTag.PixelRepresentation, "US", pixelRepresentation),
            };
        }

        /// <summary>16-bit samples as little-endian bytes.</summary>
        public static byte[] Bytes(params short[] samples) => samples.SelectMany(BitConverter.GetBytes).ToArray();

        private static void WriteElements(BinaryWriter writer, IEnumerable<(DicomTag Tag, string VR, object Value)> elements, bool implicitVR)
        {
            foreach (var element in elements.OrderBy(e => e.Tag.Group).ThenBy(e => e.Tag.Element))
                WriteElement(writer, element, implicitVR);
        }

        private static void WriteElement(BinaryWriter writer, (DicomTag Tag, string VR, object Value) element, bool implicitVR)
        {
            writer.Write(element.Tag.Group);
            writer.Write(element.Tag.Element);
            bool sequence = element.Value is IEnumerable<(DicomTag, string, object)>[];
            byte[] value = sequence ? null : Encode(element.VR, element.Value);
            uint length = sequence ? 0xFFFFFFFF : (uint)value.Length;
            if (!implicitVR)
            {
                writer.Write(Encoding.ASCII.GetBytes(element.VR));
                if (!LongVRs.Contains(element.VR))
                {
                    writer.Write((ushort)length);
                    writer.Write(value);
                    return;
                }
                writer.Write((ushort)0);
            }
            writer.Write(length);
            if (!sequence)
            {
                writer.Write(value);
                return;
            }
            // Sequences of undefined length hold items of defined length.
            foreach (var item in (IEnumerable<(DicomTag, string, object)>[])element.Value)
            {
                var itemStream = new MemoryStream();
                WriteElements(new BinaryWriter(itemStream), item, implicitVR);
                writer.Write((ushort)0xFFFE);
                writer.Write((ushort)0xE000);
                writer.Write((uint)itemStream.Length);
                writer.Write(itemStream.ToArray());
            }
            writer.Write((ushort)0xFFFE);
            writer.Write((ushort)0xE0DD);
            writer.Write(0u);
        }

        private static byte[] Encode(string vr, object value)
        {
            byte[] bytes;
            switch (value)
            {
                case string s: bytes = Encoding.UTF8.GetBytes(s); break;
                case byte[] b: bytes = b; break;
                case ushort u: bytes = BitConverter.GetBytes(u); break;
                case short i: bytes = BitConverter.GetBytes(i); break;
                case uint u: bytes = BitConverter.GetBytes(u); break;
                case int i: bytes = BitConverter.GetBytes(i); break;
                case float f: bytes = BitConverter.GetBytes(f); break;
                case double d: bytes = BitConverter.GetBytes(d); break;
                default: throw new ArgumentException($"No encoding for {value?.GetType()}");
            }
            // Values have even lengths: UIDs and bytes are padded with a NUL, text with a space.
            if (bytes.Length % 2 == 0)
                return bytes;
            return bytes.Concat(new[] { vr == "UI" || vr == "OB" || vr == "OW" ? (byte)0 : (byte)' ' }).ToArray();
        }
    }
}
