// Replacement for fo-dicom 4 (small, own code): the tags the library names, with their standard numbers.
using System.Collections.Generic;

namespace Dicom
{
    /// <summary>A data element tag; tags with a private creator are resolved in the data set that holds them.</summary>
    public sealed class DicomTag
    {
        // The value representations of the named tags, for implicit VR data sets.
        internal static readonly Dictionary<uint, string> KnownVRs = new Dictionary<uint, string>();

        public DicomTag(ushort group, ushort element) : this(group, element, null)
        {
        }

        public DicomTag(ushort group, ushort element, DicomPrivateCreator privateCreator)
        {
            Group = group;
            Element = element;
            PrivateCreator = privateCreator;
        }

        public ushort Group { get; }
        public ushort Element { get; }
        public DicomPrivateCreator PrivateCreator { get; }

        internal uint Number => ((uint)Group << 16) | Element;

        public override bool Equals(object obj) => obj is DicomTag t && t.Number == Number;
        public override int GetHashCode() => (int)Number;
        public override string ToString() => $"({Group:X4},{Element:X4})";

        private static DicomTag Known(ushort group, ushort element, string vr)
        {
            KnownVRs[((uint)group << 16) | element] = vr;
            return new DicomTag(group, element);
        }

        /// <summary>
        /// Only the tags listed here are defined. fo-dicom's DicomTag names every tag of the
        /// standard dictionary, so any other tag has to be built from its group and element
        /// numbers.
        /// </summary>
        public static readonly DicomTag TransferSyntaxUID = Known(0x0002, 0x0010, "UI");
        public static readonly DicomTag SpecificCharacterSet = Known(0x0008, 0x0005, "CS");
        public static readonly DicomTag ImageType = Known(0x0008, 0x0008, "CS");
        public static readonly DicomTag SOPClassUID = Known(0x0008, 0x0016, "UI");
        public static readonly DicomTag StudyDate = Known(0x0008, 0x0020, "DA");
        public static readonly DicomTag SeriesDate = Known(0x0008, 0x0021, "DA");
        public static readonly DicomTag AcquisitionDate = Known(0x0008, 0x0022, "DA");
        public static readonly DicomTag SeriesTime = Known(0x0008, 0x0031, "TM");
        public static readonly DicomTag AcquisitionTime = Known(0x0008, 0x0032, "TM");
        public static readonly DicomTag ContentTime = Known(0x0008, 0x0033, "TM");
        public static readonly DicomTag AccessionNumber = Known(0x0008, 0x0050, "SH");
        public static readonly DicomTag Modality = Known(0x0008, 0x0060, "CS");
        public static readonly DicomTag Manufacturer = Known(0x0008, 0x0070, "LO");
        public static readonly DicomTag InstitutionName = Known(0x0008, 0x0080, "LO");
        public static readonly DicomTag StationName = Known(0x0008, 0x1010, "SH");
        public static readonly DicomTag StudyDescription = Known(0x0008, 0x1030, "LO");
        public static readonly DicomTag SeriesDescription = Known(0x0008, 0x103E, "LO");
        public static readonly DicomTag OperatorsName = Known(0x0008, 0x1070, "PN");
        public static readonly DicomTag PatientName = Known(0x0010, 0x0010, "PN");
        public static readonly DicomTag PatientID = Known(0x0010, 0x0020, "LO");
        public static readonly DicomTag PatientBirthDate = Known(0x0010, 0x0030, "DA");
        public static readonly DicomTag PatientSex = Known(0x0010, 0x0040, "CS");
        public static readonly DicomTag PatientAge = Known(0x0010, 0x1010, "AS");
        public static readonly DicomTag PatientWeight = Known(0x0010, 0x1030, "DS");
        public static readonly DicomTag AdditionalPatientHistory = Known(0x0010, 0x21B0, "LT");
        public static readonly DicomTag PatientComments = Known(0x0010, 0x4000, "LT");
        public static readonly DicomTag ContrastBolusAgent = Known(0x0018, 0x0010, "LO");
        public static readonly DicomTag BodyPartExamined = Known(0x0018, 0x0015, "CS");
        public static readonly DicomTag SliceThickness = Known(0x0018, 0x0050, "DS");
        public static readonly DicomTag KVP = Known(0x0018, 0x0060, "DS");
        public static readonly DicomTag RadiopharmaceuticalStartTime = Known(0x0018, 0x1072, "TM");
        public static readonly DicomTag RadionuclideTotalDose = Known(0x0018, 0x1074, "DS");
        public static readonly DicomTag RadionuclideHalfLife = Known(0x0018, 0x1075, "DS");
        public static readonly DicomTag ReconstructionDiameter = Known(0x0018, 0x1100, "DS");
        public static readonly DicomTag ExposureTime = Known(0x0018, 0x1150, "IS");
        public static readonly DicomTag XRayTubeCurrent = Known(0x0018, 0x1151, "IS");
        public static readonly DicomTag Exposure = Known(0x0018, 0x1152, "IS");
        public static readonly DicomTag FilterType = Known(0x0018, 0x1160, "SH");
        public static readonly DicomTag ConvolutionKernel = Known(0x0018, 0x1210, "SH");
        public static readonly DicomTag ScanLength = Known(0x0018, 0x1302, "IS");
        public static readonly DicomTag PatientPosition = Known(0x0018, 0x5100, "CS");
        public static readonly DicomTag RevolutionTime = Known(0x0018, 0x9305, "FD");
        public static readonly DicomTag SpiralPitchFactor = Known(0x0018, 0x9311, "FD");
        public static readonly DicomTag StudyInstanceUID = Known(0x0020, 0x000D, "UI");
        public static readonly DicomTag SeriesInstanceUID = Known(0x0020, 0x000E, "UI");
        public static readonly DicomTag SeriesNumber = Known(0x0020, 0x0011, "IS");
        public static readonly DicomTag InstanceNumber = Known(0x0020, 0x0013, "IS");
        public static readonly DicomTag ImagePositionPatient = Known(0x0020, 0x0032, "DS");
        public static readonly DicomTag FrameOfReferenceUID = Known(0x0020, 0x0052, "UI");
        public static readonly DicomTag SliceLocation = Known(0x0020, 0x1041, "DS");
        public static readonly DicomTag SamplesPerPixel = Known(0x0028, 0x0002, "US");
        public static readonly DicomTag PhotometricInterpretation = Known(0x0028, 0x0004, "CS");
        public static readonly DicomTag Rows = Known(0x0028, 0x0010, "US");
        public static readonly DicomTag Columns = Known(0x0028, 0x0011, "US");
        public static readonly DicomTag PixelSpacing = Known(0x0028, 0x0030, "DS");
        public static readonly DicomTag BitsAllocated = Known(0x0028, 0x0100, "US");
        public static readonly DicomTag BitsStored = Known(0x0028, 0x0101, "US");
        public static readonly DicomTag HighBit = Known(0x0028, 0x0102, "US");
        public static readonly DicomTag PixelRepresentation = Known(0x0028, 0x0103, "US");
        public static readonly DicomTag WindowCenter = Known(0x0028, 0x1050, "DS");
        public static readonly DicomTag WindowWidth = Known(0x0028, 0x1051, "DS");
        public static readonly DicomTag RescaleIntercept = Known(0x0028, 0x1052, "DS");
        public static readonly DicomTag RescaleSlope = Known(0x0028, 0x1053, "DS");
        public static readonly DicomTag RadiopharmaceuticalInformationSequence = Known(0x0054, 0x0016, "SQ");
        public static readonly DicomTag PixelData = Known(0x7FE0, 0x0010, "OW");
    }

    /// <summary>The name that reserves a block of private elements in a group.</summary>
    public sealed class DicomPrivateCreator
    {
        public DicomPrivateCreator(string creator)
        {
            Creator = creator;
        }

        public string Creator { get; }
    }
}
