// Replacement for fo-dicom 4 (small, own code): a data set's elements and their values as the library asks for them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Dicom
{
    /// <summary>The elements of a data set or of a sequence item, keyed by tag.</summary>
    public class DicomDataset
    {
        private readonly Dictionary<DicomTag, DicomElement> elements = new Dictionary<DicomTag, DicomElement>();

        internal void Add(DicomTag tag, DicomElement element) => elements[tag] = element;

        public bool Contains(DicomTag tag) => Find(tag) != null;

        /// <summary>The whole value as text, values joined by a backslash; throws when the tag is absent.</summary>
        public string GetString(DicomTag tag)
        {
            var element = Find(tag) ?? throw new KeyNotFoundException($"Tag {tag} not found in the data set");
            return string.Join("\\", element.Values<string>());
        }

        public bool TryGetString(DicomTag tag, out string value)
        {
            var element = Find(tag);
            value = element == null ? null : string.Join("\\", element.Values<string>());
            return element != null;
        }

        public T GetSingleValueOrDefault<T>(DicomTag tag, T defaultValue) => GetValueOrDefault(tag, 0, defaultValue);

        public T GetValueOrDefault<T>(DicomTag tag, int index, T defaultValue)
        {
            var values = Find(tag)?.Values<T>();
            return values != null && index < values.Length ? values[index] : defaultValue;
        }

        public bool TryGetValues<T>(DicomTag tag, out T[] values)
        {
            values = Find(tag)?.Values<T>();
            return values != null;
        }

        public bool TryGetSequence(DicomTag tag, out DicomSequence sequence)
        {
            var items = Find(tag)?.Items;
            sequence = items == null ? null : new DicomSequence(items);
            return sequence != null;
        }

        public void CopyTo(DicomDataset destination)
        {
            foreach (var pair in elements)
                destination.Add(pair.Key, pair.Value);
        }

        internal DicomElement Find(DicomTag tag)
        {
            if (tag.PrivateCreator != null)
                tag = ResolvePrivate(tag);
            return tag != null && elements.TryGetValue(tag, out var element) ? element : null;
        }

        // A private tag's block is the one whose creator element (gggg,00xx) holds the creator's name:
        // the element then sits at (gggg,xxee).
        private DicomTag ResolvePrivate(DicomTag tag)
        {
            for (ushort block = 0x10; block <= 0xFF; block++)
            {
                if (elements.TryGetValue(new DicomTag(tag.Group, block), out var creator)
                    && creator.Values<string>().FirstOrDefault() == tag.PrivateCreator.Creator)
                    return new DicomTag(tag.Group, (ushort)((block << 8) | (tag.Element & 0xFF)));
            }
            return null;
        }
    }

    /// <summary>A sequence's items, each a data set.</summary>
    public class DicomSequence
    {
        internal DicomSequence(IList<DicomDataset> items)
        {
            Items = items;
        }

        public IList<DicomDataset> Items { get; }
    }

    /// <summary>One element as read: its VR and raw little-endian bytes, or the items of a sequence.</summary>
    internal class DicomElement
    {
        private static readonly Dictionary<string, int> BinarySizes = new Dictionary<string, int>
        {
            { "US", 2 }, { "SS", 2 }, { "UL", 4 }, { "SL", 4 }, { "FL", 4 }, { "FD", 8 }
        };

        // Text VRs that hold one value, which may itself contain a backslash.
        private static readonly string[] SingleTextVRs = { "LT", "ST", "UT" };

        public DicomElement(string vr, byte[] data, List<DicomDataset> items)
        {
            VR = vr;
            Data = data;
            Items = items;
        }

        public string VR { get; }
        public byte[] Data { get; }
        public List<DicomDataset> Items { get; }

        /// <summary>The values converted to T: binary numbers decoded, text split on '\' without its padding
        /// and parsed with the invariant culture. An empty value has no values.</summary>
        public T[] Values<T>()
        {
            if (Data == null || Data.Length == 0)
                return new T[0];
            if (BinarySizes.TryGetValue(VR, out int size))
                return Enumerable.Range(0, Data.Length / size).Select(i => Convert<T>(Number(i * size))).ToArray();
            string text = Encoding.UTF8.GetString(Data).TrimEnd(' ', '\0');
            var parts = SingleTextVRs.Contains(VR) ? new[] { text } : text.Split('\\').Select(s => s.Trim(' ', '\0'));
            return parts.Select(s => Convert<T>(s)).ToArray();
        }

        private object Number(int offset)
        {
            switch (VR)
            {
                case "US": return BitConverter.ToUInt16(Data, offset);
                case "SS": return BitConverter.ToInt16(Data, offset);
                case "UL": return BitConverter.ToUInt32(Data, offset);
                case "SL": return BitConverter.ToInt32(Data, offset);
                case "FL": return BitConverter.ToSingle(Data, offset);
                default: return BitConverter.ToDouble(Data, offset);
            }
        }

        private static T Convert<T>(object value) => (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
