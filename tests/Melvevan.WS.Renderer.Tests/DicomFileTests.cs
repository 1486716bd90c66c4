/*
 * Writes small DICOM files with DicomTestFiles and reads them back two ways: through DcmParam,
 * built from a fo-dicom dataset, and through DicomDataScout. The checks cover text tags,
 * multi-valued numbers, pixel row order, and tags nested in a sequence of an implicit VR file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dicom;
using Melvevan.WS.Renderer;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class DicomFileTests
    {
        [Fact]
        public void WrittenFile_ReadsBackThroughDcmParamAndScout()
        {
            var elements = DicomTestFiles.ImageElements(rows: 2, columns: 3);
            elements.AddRange(new List<(DicomTag, string, object)>
            {
                (DicomTag.StudyInstanceUID, "UI", "1.2.3"),
                (DicomTag.SeriesInstanceUID, "UI", "1.2.3.4"),
                (DicomTag.Modality, "CS", "CT"),
                (DicomTag.PatientName, "PN", "DOE^J"),
                (DicomTag.InstanceNumber, "IS", "7"),
                (DicomTag.PixelSpacing, "DS", "0.5\\0.75"),
                (DicomTag.ImagePositionPatient, "DS", "-10\\20.5\\30"),
                (DicomTag.WindowCenter, "DS", "40\\400"),
            });
            string path = Path.GetTempFileName();
            // Six samples fill 2 rows of 3 columns: 1, 2, 3 on top, then 4, 5, -6.
            DicomTestFiles.Write(path, elements, DicomTestFiles.Bytes(1, 2, 3, 4, 5, -6));

            var param = new DcmParam(DicomFile.Open(path).Dataset);
            var scout = new DicomDataScout();
            scout.InitByFilePath(path);
            // Both readers have taken what they need by now, since the checks below pass with the
            // file gone.
            File.Delete(path);

            // Of the two window centres in 40\400, only the first is kept.
            Assert.Equal(("1.2.3", "1.2.3.4", "CT", "DOE^J", "7", "40"),
                (param.StudyInstanceUID, param.SeriesInstanceUID, param.Modality, param.PatientName, param.InstanceNumber, param.WindowCenter));
            Assert.Equal(new float[] { 0.5f, 0.75f }, param.PixelSpacing);
            Assert.Equal(new float[] { -10, 20.5f, 30 }, param.ImagePositionPatient);
            // Pixel Spacing holds row spacing, then column spacing, so SpacingX, the step along a
            // row, is 0.75; Width is the 3 columns.
            Assert.Equal((3, 2, 0.75f, 0.5f, "DOE^J"), (scout.Width, scout.Height, scout.SpacingX, scout.SpacingY, scout.PatientName));
            // The scout keeps the rows bottom-up.
            Assert.Equal(new short[] { 4, 5, -6, 1, 2, 3 }, scout.DicomData);
        }

        [Fact]
        public void ImplicitVR_PetDoseIsReadFromTheRadiopharmaceuticalSequence()
        {
            var item = new List<(DicomTag, string, object)>
            {
                (DicomTag.RadiopharmaceuticalStartTime, "TM", "101500.00"),
                (DicomTag.RadionuclideTotalDose, "DS", "370000000"),
                (DicomTag.RadionuclideHalfLife, "DS", "6586.2"),
            };
            var elements = new List<(DicomTag, string, object)>
            {
                (DicomTag.StudyInstanceUID, "UI", "1.2.3"),
                (DicomTag.SeriesInstanceUID, "UI", "1.2.3.4"),
                (DicomTag.Modality, "CS", "PT"),
                (DicomTag.Rows, "US", (ushort)128),
                (DicomTag.RevolutionTime, "FD", 0.5),
                (DicomTag.RadiopharmaceuticalInformationSequence, "SQ", new[] { item }),
            };
            string path = Path.GetTempFileName();
            // Implicit VR files carry no VR codes, so the sequence and its item tags must be
            // recognised from the tag dictionary alone.
            DicomTestFiles.Write(path, elements, transferSyntax: DicomTestFiles.ImplicitVRLittleEndian);

            var param = new DcmParam(DicomFile.Open(path).Dataset);
            File.Delete(path);

            // The text values come back as written, trailing .00 included.
            Assert.Equal(("101500.00", "370000000", "6586.2"),
                (param.RadiopharmaceuticalStartTime, param.RadionuclideTotalDose, param.RadionuclideHalfLife));
            // The binary US and FD values read back as numbers.
            Assert.Equal((128, 0.5), (param.Rows, param.RevolutionTime));
        }
    }
}
