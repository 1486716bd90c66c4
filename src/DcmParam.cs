/*
 * Builds a serializable snapshot of one DICOM image's header. The constructor copies study,
 * series, patient, acquisition, pixel-format and PET dose fields from a fo-dicom DicomDataset into
 * typed properties. Text tags become strings with trailing NUL characters removed, and an empty
 * string when the tag is missing. Pixel-format and geometry tags fall back to fixed defaults.
 * Several properties are assigned more than once, so the last assignment in constructor order
 * decides what is stored.
 */
using Dicom;
using Dicom.Imaging.LUT;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Melvevan.WS.Renderer
{
	/// <summary>
	/// Only properties marked DataMember take part in data-contract serialization, so
	/// ReconDiameter, which lacks that attribute, is left out of it.
	/// </summary>
	[System.Serializable]
	[DataContract]
	public class DcmParam
	{
		/// <summary>
		/// 从Dataset获取dicom信息
		/// </summary>
		/// <param name="dataset"></param>
		public DcmParam(DicomDataset dataset)
		{
			// The UIDs are first read with GetString and stripped of NUL padding. The end of the
			// constructor reads both again with an empty default, and those later values are the
			// ones kept.
			StudyInstanceUID = dataset.GetString(DicomTag.StudyInstanceUID).TrimEnd('\0');
			SeriesInstanceUID = dataset.GetString(DicomTag.SeriesInstanceUID).TrimEnd('\0');
			// Pattern for the text tags below: take the single value, or an empty string when the
			// tag is absent, then cut trailing '\0' padding. So "AB\0" becomes "AB", and a missing
			// tag gives "" rather than null.
			TransferSyntaxUID = dataset.GetSingleValueOrDefault<string>(DicomTag.TransferSyntaxUID, "").TrimEnd('\0');
			SpecificCharacterSet = dataset.GetSingleValueOrDefault<string>(DicomTag.SpecificCharacterSet, "").TrimEnd('\0');
			SOPClassUID = dataset.GetSingleValueOrDefault<string>(DicomTag.SOPClassUID, "").TrimEnd('\0');
			// Modality selects the PET branch further down, where it is compared exactly and
			// case-sensitively with "PT".
			Modality = dataset.GetSingleValueOrDefault<string>(DicomTag.Modality, "").TrimEnd('\0');
			Manufacturer = dataset.GetSingleValueOrDefault<string>(DicomTag.Manufacturer, "").TrimEnd('\0');
			StationName = dataset.GetSingleValueOrDefault<string>(DicomTag.StationName, "").TrimEnd('\0');
			InstitutionName = dataset.GetSingleValueOrDefault<string>(DicomTag.InstitutionName, "").TrimEnd('\0');
			SeriesDate = dataset.GetSingleValueOrDefault<string>(DicomTag.SeriesDate, "").TrimEnd('\0');
			AcquisitionDate = dataset.GetSingleValueOrDefault<string>(DicomTag.AcquisitionDate, "").TrimEnd('\0');
			AcquisitionTime = dataset.GetSingleValueOrDefault<string>(DicomTag.AcquisitionTime, "").TrimEnd('\0');
			PatientPosition = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientPosition, "").TrimEnd('\0');
			StudyDescription = dataset.GetSingleValueOrDefault<string>(DicomTag.StudyDescription, "").TrimEnd('\0');
			SeriesDescription = dataset.GetSingleValueOrDefault<string>(DicomTag.SeriesDescription, "").TrimEnd('\0');
			AdditionalPatientHistory = dataset.GetSingleValueOrDefault<string>(DicomTag.AdditionalPatientHistory, "").TrimEnd('\0');
			PatientComments = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientComments, "").TrimEnd('\0');
			OperatorsName = dataset.GetSingleValueOrDefault<string>(DicomTag.OperatorsName, "").TrimEnd('\0');
			ExposureTime = dataset.GetSingleValueOrDefault<string>(DicomTag.ExposureTime, "").TrimEnd('\0');
			Exposure = dataset.GetSingleValueOrDefault<string>(DicomTag.Exposure, "").TrimEnd('\0');
			InstanceNumber = dataset.GetSingleValueOrDefault<string>(DicomTag.InstanceNumber, "").TrimEnd('\0');
			// ImageNumber carries the same text as InstanceNumber.
			ImageNumber = InstanceNumber;

			// Absent pixel-format tags fall back to one sample per pixel, 16 bits allocated and
			// stored, high bit 15, and PixelRepresentation 1, which DICOM uses for signed samples.
			SamplesPerPixel = dataset.GetSingleValueOrDefault<ushort>(DicomTag.SamplesPerPixel, 1);
			// The chained assignment stores the photometric interpretation in both Photometric and
			// InstitutionName. InstitutionName is read again further down, and only that later
			// value remains.
			Photometric = InstitutionName = dataset.GetSingleValueOrDefault<string>(DicomTag.PhotometricInterpretation, "").TrimEnd('\0');
			BitsAllocated = dataset.GetSingleValueOrDefault<ushort>(DicomTag.BitsAllocated, 16);
			BitsStored = dataset.GetSingleValueOrDefault<ushort>(DicomTag.BitsStored, 16);
			HighBit = dataset.GetSingleValueOrDefault<ushort>(DicomTag.HighBit, 15);
			PixelRepresentation = dataset.GetSingleValueOrDefault<ushort>(DicomTag.PixelRepresentation, 1);


			// Rounded to two decimals and kept as text. For 0.625, an exact midpoint, Math.Round's
			// default to-even rule gives 0.62. A missing tag gives "0". ToString follows the
			// current culture, so the decimal separator may be a comma.
			SliceThickness = System.Math.Round(dataset.GetSingleValueOrDefault<double>(DicomTag.SliceThickness, 0), 2).ToString();
			AccessionNumber = dataset.GetSingleValueOrDefault<string>(DicomTag.AccessionNumber, "").TrimEnd('\0');
			StudyDate = dataset.GetSingleValueOrDefault<string>(DicomTag.StudyDate, "").TrimEnd('\0');
			SeriesTime = dataset.GetSingleValueOrDefault<string>(DicomTag.SeriesTime, "").TrimEnd('\0');
			KVP = dataset.GetSingleValueOrDefault<string>(DicomTag.KVP, "").TrimEnd('\0');
			XRayTubeCurrent = dataset.GetSingleValueOrDefault<string>(DicomTag.XRayTubeCurrent, "").TrimEnd('\0');
			// ma is a copy of the tube current text read just above.
			ma = XRayTubeCurrent;
			ExposureTime = dataset.GetSingleValueOrDefault<string>(DicomTag.ExposureTime, "").TrimEnd('\0');
			// This read replaces the photometric text that the chained assignment put into
			// InstitutionName. Moving it above that line would leave InstitutionName holding the
			// photometric value.
			InstitutionName = dataset.GetSingleValueOrDefault<string>(DicomTag.InstitutionName, "").TrimEnd('\0');
			PatientName = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientName, "").TrimEnd('\0');
			PatientBirthDate = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientBirthDate, "").TrimEnd('\0');
			PatientSex = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientSex, "").TrimEnd('\0');
			PatientAge = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientAge, "").TrimEnd('\0');
			PatientID = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientID, "").TrimEnd('\0');
			SeriesNumber = dataset.GetSingleValueOrDefault<string>(DicomTag.SeriesNumber, "").TrimEnd('\0');
			SliceLocation = dataset.GetSingleValueOrDefault<string>(DicomTag.SliceLocation, "").TrimEnd('\0');
			ContentTime = dataset.GetSingleValueOrDefault<string>(DicomTag.ContentTime, "").TrimEnd('\0');
			// RevolutionTime and SpiralPitchFactor are numeric, so a missing tag gives 0 instead
			// of an empty string.
			RevolutionTime = dataset.GetSingleValueOrDefault<double>(DicomTag.RevolutionTime, 0);
			SliceLocation = dataset.GetSingleValueOrDefault<string>(DicomTag.SliceLocation, "").TrimEnd('\0');
			ScanLength = dataset.GetSingleValueOrDefault<string>(DicomTag.ScanLength, "").TrimEnd('\0');
			ReconstructionDiameter = dataset.GetSingleValueOrDefault<string>(DicomTag.ReconstructionDiameter, "").TrimEnd('\0');
			SpiralPitchFactor = dataset.GetSingleValueOrDefault<double>(DicomTag.SpiralPitchFactor, 0);
			ConvolutionKernel = dataset.GetSingleValueOrDefault<string>(DicomTag.ConvolutionKernel, "").TrimEnd('\0');
			FilterType = dataset.GetSingleValueOrDefault<string>(DicomTag.FilterType, "").TrimEnd('\0');
			// Only the first of possibly several window values is taken. Without the tag, center
			// 127.5 and width 255.0 span 0 to 255, a full 8-bit range.
			WindowCenter = dataset.GetValueOrDefault<string>(DicomTag.WindowCenter, 0, "127.5").TrimEnd('\0');
			WindowWidth = dataset.GetValueOrDefault<string>(DicomTag.WindowWidth, 0, "255.0").TrimEnd('\0');

			// The same diameter tag read above as text is also read as a float, giving 0 when
			// absent.
			ReconDiameter = dataset.GetSingleValueOrDefault<float>(DicomTag.ReconstructionDiameter, 0);
			// TryGetValues leaves the array null when the tag cannot be read. A null or
			// single-value array becomes {1, 1}, while two or more values are kept as read.
			dataset.TryGetValues<float>(DicomTag.PixelSpacing, out float[] pixelSpacing);
			PixelSpacing = pixelSpacing == null || pixelSpacing.Length < 2 ? new float[] { 1, 1 } : pixelSpacing;
			// Likewise, fewer than three position values give the origin {0, 0, 0}.
			dataset.TryGetValues<float>(DicomTag.ImagePositionPatient, out float[] imagePositionPatient);
			ImagePositionPatient = imagePositionPatient == null || imagePositionPatient.Length < 3 ? new float[] { 0, 0, 0 } : imagePositionPatient;

			// Missing rescale tags give slope 1 and intercept 0, which is the identity under the
			// DICOM rule output = slope × stored + intercept.
			RescaleSlope = dataset.GetSingleValueOrDefault<double>(DicomTag.RescaleSlope, 1);
			RescaleIntercept = dataset.GetSingleValueOrDefault<double>(DicomTag.RescaleIntercept, 0);
			FrameOfReferenceUID = dataset.GetSingleValueOrDefault<string>(DicomTag.FrameOfReferenceUID, "").TrimEnd('\0');

			BodyPartExamined = dataset.GetValueOrDefault<string>(DicomTag.BodyPartExamined, 0, "").TrimEnd('\0');
			// Image size defaults to 512 × 512 when Rows or Columns is absent.
			Columns = dataset.GetSingleValueOrDefault<ushort>(DicomTag.Columns, 512);
			Rows = dataset.GetSingleValueOrDefault<ushort>(DicomTag.Rows, 512);
			ContrastBolusAgent = dataset.GetValueOrDefault<string>(DicomTag.ContrastBolusAgent, 0, "").TrimEnd('\0');

			PatientWeight = dataset.GetSingleValueOrDefault<string>(DicomTag.PatientWeight, "").TrimEnd('\0');

			string value = "";
			// PT images without a top-level start time look up the three PET fields inside the
			// radiopharmaceutical sequence. Because && short-circuits, other modalities never test
			// the top-level tag here and go straight to the else branch.
			if (Modality.Equals("PT") && !dataset.TryGetString(DicomTag.RadiopharmaceuticalStartTime, out value))
			{
				// Without the sequence nothing is set, so the three PET properties stay null.
				if (dataset.TryGetSequence(DicomTag.RadiopharmaceuticalInformationSequence, out DicomSequence RIS))
				{
					// Each item holding a tag overwrites the earlier match. With several items,
					// the last one containing a given tag wins, so the three fields may come from
					// different items.
					foreach (var item in RIS.Items)
					{
						if (item.TryGetString(DicomTag.RadiopharmaceuticalStartTime, out value))
						{
							RadiopharmaceuticalStartTime = value.TrimEnd('\0');
						}
						if (item.TryGetString(DicomTag.RadionuclideTotalDose, out value))
						{
							RadionuclideTotalDose = value.TrimEnd('\0');
						}
						if (item.TryGetString(DicomTag.RadionuclideHalfLife, out value))
						{
							RadionuclideHalfLife = value.TrimEnd('\0');
						}
					}
				}
			}
			else
			{
				// Reached for every non-PT image and for PT images carrying the start time at the
				// top level. Each field is set only if its tag is present there; otherwise it
				// stays null.
				if (dataset.TryGetString(DicomTag.RadiopharmaceuticalStartTime, out value))
				{
					RadiopharmaceuticalStartTime = value.TrimEnd('\0');
				}
				if (dataset.TryGetString(DicomTag.RadionuclideTotalDose, out value))
				{
					RadionuclideTotalDose = value.TrimEnd('\0');
				}
				if (dataset.TryGetString(DicomTag.RadionuclideHalfLife, out value))
				{
					RadionuclideHalfLife = value.TrimEnd('\0');
				}
			}

			// The list starts empty; this constructor adds nothing to it.
			DcmInfoList = new List<DcmInfo>();
			// These reads overwrite the UIDs set at the start, so a missing tag ends as an empty
			// string here.
			StudyInstanceUID = dataset.GetSingleValueOrDefault<string>(DicomTag.StudyInstanceUID, "").TrimEnd('\0');
			SeriesInstanceUID = dataset.GetSingleValueOrDefault<string>(DicomTag.SeriesInstanceUID, "").TrimEnd('\0');
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy. The PixelSpacing and ImagePositionPatient arrays
		/// and DcmInfoList are the same objects in both instances, so changing an element through
		/// one shows in the other. The result is typed object and must be cast.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
		/// <summary>
		/// Many contract members, such as ImageType, SOPInstanceUID and StudyTime, are never set by
		/// the constructor. They stay null, or 0 and false for value types, until a caller assigns
		/// them.
		/// </summary>
		[DataMember]
		public string TransferSyntaxUID { get; set; }

		[DataMember]
		public string SpecificCharacterSet { get; set; }

		[DataMember]
		public string ImageType { get; set; }

		[DataMember]
		public string SOPClassUID { get; set; }

		[DataMember]
		public string SOPInstanceUID { get; set; }

		[DataMember]
		public string StudyDate { get; set; }

		[DataMember]
		public string SeriesDate { get; set; }

		[DataMember]
		public string AcquisitionDate { get; set; }

		[DataMember]
		public string ImageDate { get; set; }

		[DataMember]
		public string StudyTime { get; set; }

		[DataMember]
		public string SeriesTime { get; set; }

		[DataMember]
		public string AcquisitionTime { get; set; }

		[DataMember]
		public string ImageTime { get; set; }

		[DataMember]
		public string AccessionNumber { get; set; }

		[DataMember]
		public string Modality { get; set; }

		[DataMember]
		public string Manufacturer { get; set; }

		[DataMember]
		public string StationName { get; set; }

		[DataMember]
		public string InstitutionName { get; set; }

		[DataMember]
		public string RefPhysicianName { get; set; }

		[DataMember]
		public string StudyDescription { get; set; }

		[DataMember]
		public string SeriesDescription { get; set; }

		[DataMember]
		public string PerformingPhysicianName { get; set; }

		[DataMember]
		public string OperatorsName { get; set; }

		[DataMember]
		public string PatientName { get; set; }

		[DataMember]
		public string PatientID { get; set; }

		[DataMember]
		public string PatientBirthDate { get; set; }

		[DataMember]
		public string PatientSex { get; set; }

		[DataMember]
		public string PatientAge { get; set; }

		[DataMember]
		public string PatientSize { get; set; }

		[DataMember]
		public string PatientWeight { get; set; }

		[DataMember]
		public string PatientComments { get; set; }

		[DataMember]
		public string AdditionalPatientHistory { get; set; }

		[DataMember]
		public string BodyPartExamined { get; set; }

		[DataMember]
		public string SliceThickness { get; set; }

		[DataMember]
		public string SpacingBetweenSlices { get; set; }

		[DataMember]
		public string DataCollectionDiameter { get; set; }

		[DataMember]
		public string ProtocolName { get; set; }

		/// <summary>
		/// Text form of the tag; the float form is ReconDiameter, which sits outside the data
		/// contract.
		/// </summary>
		[DataMember]
		public string ReconstructionDiameter { get; set; }

		[DataMember]
		public string GrantryTilt { get; set; }

		[DataMember]
		public string TableHeight { get; set; }

		[DataMember]
		public string RotationDirection { get; set; }

		[DataMember]
		public string ScanArc { get; set; }

		[DataMember]
		public double TubePosition { get; set; }

		[DataMember]
		public double RevolutionTime { get; set; }

		[DataMember]
		public double SpiralPitchFactor { get; set; }

		[DataMember]
		public double SingleCollimationWidth { get; set; }

		[DataMember]
		public double TotalCollimationWidth { get; set; }

		[DataMember]
		public string KVP { get; set; }

		[DataMember]
		public string ExposureTime { get; set; }

		[DataMember]
		public string ma { get; set; }

		[DataMember]
		public string Exposure { get; set; }

		[DataMember]
		public string FilterType { get; set; }

		[DataMember]
		public string ConvolutionKernel { get; set; }

		[DataMember]
		public string ScanLength { get; set; }

		[DataMember]
		public string PatientPosition { get; set; }

		[DataMember]
		public string StudyInstanceUID { get; set; }

		[DataMember]
		public string SeriesInstanceUID { get; set; }

		[DataMember]
		public string StudyID { get; set; }

		[DataMember]
		public string SeriesNumber { get; set; }

		[DataMember]
		public string ImageNumber { get; set; }

		/// <summary>
		/// After construction this holds at least three values.
		/// </summary>
		[DataMember]
		public float[] ImagePositionPatient { get; set; }

		[DataMember]
		public string ImageOrientationP { get; set; }

		[DataMember]
		public string SliceLocation { get; set; }

		[DataMember]
		public ushort SamplesPerPixel { get; set; }

		[DataMember]
		public string Photometric { get; set; }

		[DataMember]
		public ushort Rows { get; set; }

		[DataMember]
		public ushort Columns { get; set; }

		/// <summary>
		/// After construction this holds at least two values, {1, 1} when the tag was missing or
		/// short.
		/// </summary>
		[DataMember]
		public float[] PixelSpacing { get; set; }

		[DataMember]
		public ushort BitsAllocated { get; set; }

		[DataMember]
		public ushort BitsStored { get; set; }

		[DataMember]
		public ushort HighBit { get; set; }

		[DataMember]
		public ushort PixelRepresentation { get; set; }

		/// <summary>
		/// Holds the first window value as text, so numeric use needs parsing.
		/// </summary>
		[DataMember]
		public string WindowCenter { get; set; }

		[DataMember]
		public string WindowWidth { get; set; }

		[DataMember]
		public double RescaleIntercept { get; set; }

		[DataMember]
		public double RescaleSlope { get; set; }

		[DataMember]
		public string ScanSeriesType { get; set; }

		[DataMember]
		public string CollimationType { get; set; }

		[DataMember]
		public ushort ImageCount { get; set; }

		[DataMember]
		public double ReconCenterX { get; set; }

		[DataMember]
		public double ReconCenterY { get; set; }

		[DataMember]
		public string TableDirection { get; set; }

		[DataMember]
		public double ZoomOffsetX { get; set; }

		[DataMember]
		public double ZoomOffsetY { get; set; }

		[DataMember]
		public string RawDataDirectory { get; set; }

		/* PET */
		[DataMember]
		public string Radiopharmaceutical { get; set; }

		[DataMember]
		public string RadiopharmaceuticalVolume { get; set; }

		/// <summary>
		/// These PET fields stay null when no matching tag is found, unlike most text fields, which
		/// default to an empty string.
		/// </summary>
		[DataMember]
		public string RadiopharmaceuticalStartTime { get; set; }

		[DataMember]
		public string RadiopharmaceuticalStopTime { get; set; }

		[DataMember]
		public string RadionuclideTotalDose { get; set; }

		[DataMember]
		public string RadionuclideHalfLife { get; set; }

		[DataMember]
		public string ContrastBolusAgent { get; set; }

		[DataMember]
		public string ContrastBolusTotalDose { get; set; }

		[DataMember]
		public float CardiacReconPhase { get; set; }

		[DataMember]
		public double GRStart { get; set; }

		[DataMember]
		public double GREnd { get; set; }

		[DataMember]
		public double TableHomeRef { get; set; }

		[DataMember]
		public string FrameOfReferenceUID { get; set; }

		[DataMember]
		public string ManufactureModelName { get; set; }

		[DataMember]
		public string CommentsOnRadiationDose { get; set; }

		[DataMember]
		public string FFSMode { get; set; }

		[DataMember]
		public string VirtualTiltMode { get; set; }

		[DataMember]
		public string FocalSpotSize { get; set; }

		[DataMember]
		public string NDILevel { get; set; }

		[DataMember]
		public string UseIMA { get; set; }

		[DataMember]
		public bool IsReverse { get; set; }

		[DataMember]
		public bool IsAutoFilm { get; set; }

		[DataMember]
		public string InstanceNumber { get; set; }

		[DataMember]
		public string XRayTubeCurrent { get; set; }

		[DataMember]
		public string ContentTime { get; set; }

		/// <summary>
		/// Empty after construction, and shared rather than copied by Clone.
		/// </summary>
		[DataMember]
		public List<DcmInfo> DcmInfoList { get; set; }

		//重建直径，用于重建
		public float ReconDiameter { get; set; }
	}
}
