// Replacement for fo-dicom 4 (small, own code): reads a DICOM Part 10 file in little endian; compressed pixel data is passed over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Dicom
{
    /// <summary>A Part 10 file: the meta group and the data set that follows it.</summary>
    public class DicomFile
    {
        private const string ImplicitVRLittleEndian = "1.2.840.10008.1.2";
        private const uint UndefinedLength = 0xFFFFFFFF;
        private const uint Item = 0xFFFEE000, ItemDelimitation = 0xFFFEE00D, SequenceDelimitation = 0xFFFEE0DD;

        // Explicit VRs whose length takes four bytes after two reserved ones.
        private static readonly HashSet<string> LongVRs = new HashSet<string>
        {
            "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV"
        };

        private readonly byte[] bytes;
        private int position;

        private DicomFile(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public DicomDataset Dataset { get; } = new DicomDataset();

        /// <summary>Reads the file; throws when it does not start with a preamble and "DICM", or is cut short.</summary>
        public static DicomFile Open(string fileName)
        {
            var file = new DicomFile(File.ReadAllBytes(fileName));
            if (file.bytes.Length < 132 || Encoding.ASCII.GetString(file.bytes, 128, 4) != "DICM")
                throw new InvalidDataException($"Not a DICOM Part 10 file: {fileName}");
            file.position = 132;
            try
            {
                var meta = new DicomDataset();
                file.Read(meta, file.bytes.Length, false, group: 0x0002);
                string syntax = meta.GetSingleValueOrDefault(DicomTag.TransferSyntaxUID, "");
                // Explicit VR big endian and deflated data sets are refused here, although
                // fo-dicom reads both transfer syntaxes.
                if (syntax == "1.2.840.10008.1.2.2" || syntax == "1.2.840.10008.1.2.1.99")
                    throw new NotSupportedException($"Transfer syntax {syntax} is not read");
                file.Read(file.Dataset, file.bytes.Length, syntax == ImplicitVRLittleEndian);
            }
            catch (ArgumentException e)
            {
                throw new InvalidDataException($"DICOM file is cut short: {fileName}", e);
            }
            return file;
        }

        public static Task<DicomFile> OpenAsync(string fileName) => Task.Run(() => Open(fileName));

        /// <summary>Reads elements into dataset up to end, an item delimitation or, when group is given, the
        /// first element of another group.</summary>
        private void Read(DicomDataset dataset, long end, bool implicitVR, int group = -1)
        {
            while (position < end)
            {
                ushort elementGroup = BitConverter.ToUInt16(bytes, position);
                if (group >= 0 && elementGroup != group)
                    return;
                var tag = new DicomTag(elementGroup, BitConverter.ToUInt16(bytes, position + 2));
                position += 4;
                if (tag.Number == ItemDelimitation)
                {
                    position += 4;
                    return;
                }
                string vr;
                uint length;
                if (implicitVR)
                {
                    // An implicit VR tag that is not among the few named in DicomTag is read as
                    // UN. fo-dicom instead looks its VR up in the full standard dictionary.
                    vr = DicomTag.KnownVRs.TryGetValue(tag.Number, out var known) ? known : "UN";
                    length = UInt32();
                }
                else
                {
                    vr = Encoding.ASCII.GetString(bytes, position, 2);
                    position += 2;
                    if (LongVRs.Contains(vr))
                    {
                        position += 2;
                        length = UInt32();
                    }
                    else
                    {
                        length = UInt16();
                    }
                }
                dataset.Add(tag, ReadValue(tag, vr, length, implicitVR));
            }
        }

        private DicomElement ReadValue(DicomTag tag, string vr, uint length, bool implicitVR)
        {
            if (length == UndefinedLength && tag.Equals(DicomTag.PixelData))
            {
                // The fragments of compressed pixel data are skipped and the element keeps no
                // bytes, so DicomPixelData.Create later throws. fo-dicom keeps the fragments as a
                // fragment sequence.
                SkipFragments();
                return new DicomElement(vr, null, null);
            }
            if (vr == "SQ" || length == UndefinedLength)
                return new DicomElement("SQ", null, ReadItems(length, implicitVR || vr == "UN"));
            if (length > bytes.Length - position)
                throw new ArgumentException($"Element {tag} is longer than the rest of the file");
            var data = new byte[length];
            Buffer.BlockCopy(bytes, position, data, 0, (int)length);
            position += (int)length;
            return new DicomElement(vr, data, null);
        }

        private List<DicomDataset> ReadItems(uint length, bool implicitVR)
        {
            var items = new List<DicomDataset>();
            long end = length == UndefinedLength ? bytes.Length : position + length;
            while (position < end)
            {
                uint tag = Tag();
                uint itemLength = UInt32();
                if (tag == SequenceDelimitation)
                    break;
                if (tag != Item)
                    throw new InvalidDataException($"Expected a sequence item, found ({tag >> 16:X4},{tag & 0xFFFF:X4})");
                var item = new DicomDataset();
                Read(item, itemLength == UndefinedLength ? bytes.Length : position + itemLength, implicitVR);
                items.Add(item);
            }
            return items;
        }

        // Encapsulated (compressed) pixel data: its fragments are passed over, since no decoder is here.
        private void SkipFragments()
        {
            while (Tag() != SequenceDelimitation)
                position += (int)UInt32();
            position += 4;
        }

        private uint Tag() => ((uint)UInt16() << 16) | UInt16();

        private ushort UInt16()
        {
            position += 2;
            return BitConverter.ToUInt16(bytes, position - 2);
        }

        private uint UInt32()
        {
            position += 4;
            return BitConverter.ToUInt32(bytes, position - 4);
        }
    }
}
