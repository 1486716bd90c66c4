/*
 * Builds a one-image CT series in a fresh temporary folder and loads it with CornerInfosModel. It
 * then checks the text of the four image corners, the left-top name list, and how DcmConvert
 * parses DICOM dates and times.
 */
using System;
using System.IO;
using Dicom;
using Melvevan.WS.Renderer;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class CornerTextTests
    {
        [Fact]
        public void CornerInfosModel_FromACtFile_GivesTheFourCornersLines()
        {
            string folder = Path.Combine(Path.GetTempPath(), "corner-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var elements = DicomTestFiles.ImageElements(2, 2);
            elements.AddRange(new (DicomTag, string, object)[]
            {
                (DicomTag.Modality, "CS", "CT"),
                (DicomTag.StudyInstanceUID, "UI", "1.2.3"),
                (DicomTag.SeriesInstanceUID, "UI", "1.2.3.4"),
                (DicomTag.PatientName, "PN", "DOE^JOHN"),
                (DicomTag.PatientID, "LO", "P123"),
                (DicomTag.PatientSex, "CS", "M"),
                (DicomTag.PatientAge, "AS", "045Y"),
                (DicomTag.SeriesNumber, "IS", "3"),
                (DicomTag.InstanceNumber, "IS", "5"),
                (DicomTag.InstitutionName, "LO", "General"),
                (DicomTag.AcquisitionDate, "DA", "20200115"),
                (DicomTag.AcquisitionTime, "TM", "142530"),
                (DicomTag.KVP, "DS", "120"),
                (DicomTag.XRayTubeCurrent, "IS", "200"),
                (DicomTag.WindowWidth, "DS", "400"),
                (DicomTag.WindowCenter, "DS", "40"),
                (DicomTag.StudyDescription, "LO", "Head"),
            });
            DicomTestFiles.Write(Path.Combine(folder, "1.dcm"), elements, DicomTestFiles.Bytes(1, 2, 3, 4));

            CornerInfosModel model = new CornerInfosModel(folder);
            // Both are set after loading: the image count supplies the /120 in the second left-top
            // line, and the scan type decides whether the left-bottom block carries a Matrix line.
            model.DicomParas.ImageCount = 120;
            model.DicomParas.ScanSeriesType = "Axial";

            // Lines are joined by CRLF: patient ID, series and instance number over the image
            // count, name, then sex/age.
            Assert.Equal("P123\r\n3 5/120\r\nDOE^JOHN\r\nM/045Y", model.GetLTInfo());
            Assert.Contains("General", model.GetRTInfo());
            // The DA value 20200115 shows as MM/dd/yyyy, and the TM value 142530 as HH:mm:ss.
            Assert.Contains("01/15/2020", model.GetRTInfo());
            Assert.Contains("14:25:30", model.GetRTInfo());
            Assert.Contains("120 KV", model.GetLBInfo());
            Assert.Contains("mA 200", model.GetLBInfo());
            // The matrix is 2, from the 2 x 2 image.
            Assert.Contains("Matrix 2", model.GetLBInfo());
            Assert.Contains("W/L: 400 40", model.GetRBInfo());
            // Without a scan type the mA item still ends its line.
            model.DicomParas.ScanSeriesType = "";
            Assert.Equal("120 KV\r\nmA 200\r\nHead", model.GetLBInfo());
        }

        [Fact]
        public void GetLTNameArr_GivesTheLeftTopNamesThroughTheContainer()
        {
            Assert.Equal(new[] { "PatientID", "SeriesNumber", "PatientName", "Gender", "ContrastBolusAgent" }, CornerInfosModel.GetLTNameArr());
        }

        [Fact]
        public void DcmConvert_ParsesDicomDateAndTime()
        {
            Assert.Equal(new DateTime(2020, 1, 15), DcmConvert.ToDate("20200115"));
            // The fraction after the seconds counts: .5 gives 500 ms.
            Assert.Equal(new TimeSpan(0, 14, 25, 30, 500), DcmConvert.ToTime("142530.5").Value.TimeOfDay);
        }

        [Fact]
        public void DcmConvert_BadInputGivesNull()
        {
            // A date with dashes, a time without seconds and a null string all give null rather
            // than an exception.
            Assert.Null(DcmConvert.ToDate("2020-01-15"));
            Assert.Null(DcmConvert.ToTime("1425"));
            Assert.Null(DcmConvert.ToDate(null));
        }
    }
}
