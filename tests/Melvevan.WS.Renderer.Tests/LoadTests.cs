/*
 * Writes small DICOM files to temporary folders and reads them back.
 * ImageDataReader.ReadImageFromDirectory, DicomDataScout, DicomData3D and DicomDataHelper all must
 * give matching pixels. Rows come back bottom-up, so each expected array starts from the file's
 * last row. CT slices stack into one volume ordered by position, or by instance number when the
 * private perfusion tags are present. Localizer and colour files give one image per file. Unsigned
 * pixels are rescaled by slope and intercept on every read path. Prone and decubitus positions
 * turn the slice. Each test deletes its folder or file once the data is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dicom;
using Kitware.VTK;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class LoadTests
    {
        private static string NewFolder()
        {
            // A new GUID name per call keeps each test's files apart.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>The elements of a CT slice of the given size at height z, with the extra elements.</summary>
        private static List<(DicomTag, string, object)> Slice(ushort rows, ushort columns, int instance, double z,
            ushort pixelRepresentation = 1, params (DicomTag, string, object)[] extra)
        {
            // Three fixed UIDs and modality CT make all slices of one test a single CT series.
            // PixelSpacing is 0.5 rows by 0.7 columns.
            var elements = DicomTestFiles.ImageElements(rows, columns, pixelRepresentation: pixelRepresentation);
            elements.AddRange(new List<(DicomTag, string, object)>
            {
                (DicomTag.StudyInstanceUID, "UI", "1.2.3"),
                (DicomTag.SeriesInstanceUID, "UI", "1.2.3.4"),
                (DicomTag.Modality, "CS", "CT"),
                (DicomTag.InstanceNumber, "IS", instance.ToString()),
                (DicomTag.PixelSpacing, "DS", "0.5\\0.7"),
                (DicomTag.ImagePositionPatient, "DS", $"0\\0\\{z}"),
            });
            elements.AddRange(extra);
            return elements;
        }

        /// <summary>Three 3 x 2 slices, instance i at z = 2.5 i holding i*100 + row*10 + column - 150.</summary>
        private static string ThreeSlices(params (DicomTag, string, object)[] extra)
        {
            string folder = NewFolder();
            // Instances 1, 2, 0 go to files s2, s0, s1 by (i + 1) % 3. Neither file-name order nor
            // write order matches z, so only sorting by position gives the asserted order.
            foreach (int i in new[] { 1, 2, 0 })
            {
                // Index p is row p / 3 and column p % 3. For instance 2 and p = 4, the value is
                // 200 + 10 + 1 - 150 = 61.
                var pixels = Enumerable.Range(0, 6).Select(p => (short)(i * 100 + p / 3 * 10 + p % 3 - 150)).ToArray();
                DicomTestFiles.Write(Path.Combine(folder, $"s{(i + 1) % 3}.dcm"), Slice(2, 3, i, i * 2.5, 1, extra), DicomTestFiles.Bytes(pixels));
            }
            return folder;
        }

        /// <summary>The volume's voxels of slice k as rows bottom-up: the file's row 1, then row 0.</summary>
        private static short[] BottomUp(int instance) =>
            new[] { 1, 0 }.SelectMany(row => Enumerable.Range(0, 3).Select(x => (short)(instance * 100 + row * 10 + x - 150))).ToArray();

        [Fact]
        public void ReadImageFromDirectory_CtSlicesGiveOneVolumeSortedByPosition()
        {
            string folder = ThreeSlices();
            // The text file sorts before the slices and must be skipped without breaking the read.
            File.WriteAllText(Path.Combine(folder, "a-notes.txt"), "not a DICOM file");

            ImageData data = ImageDataReader.ReadImageFromDirectory(folder);
            Directory.Delete(folder, true);

            vtkImageData volume = data.GetImage();
            Assert.Equal(1, data.GetImageCount());
            Assert.Equal(new[] { 3, 2, 3 }, volume.GetDimensions());
            // PixelSpacing is the row spacing (along y), then the column spacing (along x).
            Assert.Equal(new[] { 0.7, 0.5, 2.5 }, volume.GetSpacing().Select(v => Math.Round(v, 5)));
            // Highest z first: with the rows bottom-up, this keeps the volume right-handed.
            Assert.Equal(BottomUp(2).Concat(BottomUp(1)).Concat(BottomUp(0)), DataHelper.GetShortArray(volume));
            ImageDataInfor infor = data.GetImageInfor();
            // The infor path is the folder passed in, and all 3 files count as DICOM.
            Assert.Equal((3, "1.2.3.4", "1.2.3", folder), (data.GetDicomCount(), infor.seriesUid, infor.studyUid, infor.path));
            // The instance number kept is "2", which is the highest-z slice that comes first.
            Assert.Equal(("2", 3), (infor.dcmInfor.InstanceNumber, (int)infor.dcmInfor.ImageCount));
        }

        [Fact]
        public void ReadImageFromDirectory_PerfusionPrivateTagSortsByInstanceNumber()
        {
            // These private tags mark the series as perfusion. The volume then runs in ascending
            // instance order 0, 1, 2 instead of highest z first.
            string folder = ThreeSlices(
                (new DicomTag(0x00E1, 0x0010), "LO", "ELSCINT1"),
                (new DicomTag(0x00E1, 0x1040), "SH", "ctp"),
                (new DicomTag(0x01F1, 0x0010), "LO", "elscint1"));

            vtkImageData volume = ImageDataReader.ReadImageFromDirectory(folder).GetImage();
            Directory.Delete(folder, true);

            Assert.Equal(BottomUp(0).Concat(BottomUp(1)).Concat(BottomUp(2)), DataHelper.GetShortArray(volume));
        }

        [Fact]
        public void UnsignedPixelsAreRescaledBySlopeAndInterceptOnEveryPath()
        {
            string folder = NewFolder(), path = Path.Combine(folder, "u.dcm");
            // One row of four unsigned pixels with slope 2 and intercept -1024.
            DicomTestFiles.Write(path,
                Slice(1, 4, 1, 0, 0, (DicomTag.RescaleIntercept, "DS", "-1024"), (DicomTag.RescaleSlope, "DS", "2")),
                DicomTestFiles.Bytes(1000, 1024, 1030, 2301));
            var scout = new DicomDataScout();
            scout.InitByFilePath(path);
            var dataset = DicomFile.Open(path).Dataset;
            var data3D = new DicomData3D();
            data3D.InitByDatasetList(new List<DicomDataset> { dataset });
            short[] slice = new short[4], sliceBySize = new short[4];
            // Both UpdateDicomData overloads, the scout and the directory reader read the same
            // file. All four must agree.
            data3D.UpdateDicomData(slice, dataset, 0);
            data3D.UpdateDicomData(sliceBySize, dataset, 0, 4, 1, 1, 2);

            vtkImageData volume = ImageDataReader.ReadImageFromDirectory(folder).GetImage();
            Directory.Delete(folder, true);

            // Each value is raw * 2 - 1024: 1000 gives 976, 1024 gives 1024, 1030 gives 1036 and
            // 2301 gives 3578.
            short[] rescaled = { 976, 1024, 1036, 3578 };
            Assert.Equal(rescaled, DataHelper.GetShortArray(volume));
            Assert.Equal(rescaled, scout.DicomData);
            Assert.Equal(rescaled, slice);
            Assert.Equal(rescaled, sliceBySize);
        }

        [Fact]
        public void ReadImageFromDirectory_ScoutGivesOneImagePerFile()
        {
            string folder = NewFolder();
            // The LOCALIZER image type makes each file its own image instead of one stacked
            // volume.
            for (int i = 0; i < 2; i++)
                DicomTestFiles.Write(Path.Combine(folder, $"{i}.dcm"),
                    Slice(2, 3, i, i, 1, (DicomTag.ImageType, "CS", "ORIGINAL\\PRIMARY\\LOCALIZER")),
                    DicomTestFiles.Bytes(1, 2, 3, 4, 5, 6));

            ImageData data = ImageDataReader.ReadImageFromDirectory(folder);
            Directory.Delete(folder, true);

            Assert.Equal((2, 2), (data.GetImageCount(), data.GetDicomCount()));
            Assert.Equal(new[] { 3, 2, 1 }, data.GetImage(1).GetDimensions());
            // Image 1 is the second file, 1..6 with its rows reversed.
            Assert.Equal(new short[] { 4, 5, 6, 1, 2, 3 }, DataHelper.GetShortArray(data.GetImage(1)));
        }

        [Fact]
        public void ReadImageFromDirectory_RgbGivesOneColourImagePerFile()
        {
            string folder = NewFolder();
            // Two rows of one pixel, 8-bit RGB. The file carries no modality.
            var elements = DicomTestFiles.ImageElements(2, 1, samplesPerPixel: 3, bitsAllocated: 8, pixelRepresentation: 0);
            elements.Add((DicomTag.StudyInstanceUID, "UI", "1.2.3"));
            elements.Add((DicomTag.SeriesInstanceUID, "UI", "1.2.3.5"));
            DicomTestFiles.Write(Path.Combine(folder, "rgb.dcm"), elements, new byte[] { 10, 20, 30, 200, 210, 220 });

            ImageData data = ImageDataReader.ReadImageFromDirectory(folder);
            Directory.Delete(folder, true);

            vtkImageData image = data.GetImage();
            Assert.Equal((1, 3, "1.2.3.5"), (data.GetImageCount(), image.GetNumberOfScalarComponents(), data.GetImageInfor().seriesUid));
            // Bottom-up: the file's second row is row 0.
            Assert.Equal(new[] { 200.0, 210, 220, 10, 20, 30 },
                new[] { 0, 1 }.SelectMany(y => Enumerable.Range(0, 3).Select(c => image.GetScalarComponentAsDouble(0, y, 0, c))));
        }

        [Fact]
        public void ReadImageFromDirectory_ThrowsOnAMissingFolderAndOnAFolderWithoutDicom()
        {
            string folder = NewFolder();
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a DICOM file");

            // Assert.Throws matches only the exact type Exception, not a subclass.
            var missing = Assert.Throws<Exception>(() => ImageDataReader.ReadImageFromDirectory(Path.Combine(folder, "none")));
            var empty = Assert.Throws<Exception>(() => ImageDataReader.ReadImageFromDirectory(folder));
            Directory.Delete(folder, true);

            // The reader's exact messages for a missing path and for a folder holding no DICOM
            // file.
            Assert.Equal(("路径不存在", "文件夹不存在dcm文件"), (missing.Message, empty.Message));
        }

        /// <summary>A 4 x 2 slice holding 1..8 in file order, in the given patient position.</summary>
        private static DicomDataset EvenSlice(string position)
        {
            // The dataset is opened from a temporary file that is then deleted. The tests below
            // use it after the delete.
            string path = Path.GetTempFileName();
            DicomTestFiles.Write(path, Slice(2, 4, 1, 0, 1, (DicomTag.PatientPosition, "CS", position)), DicomTestFiles.Bytes(1, 2, 3, 4, 5, 6, 7, 8));
            DicomDataset dataset = DicomFile.Open(path).Dataset;
            File.Delete(path);
            return dataset;
        }

        [Fact]
        public void DicomData3D_ProneSliceIsTurnedHalfWay()
        {
            DicomDataset prone = EvenSlice("HFP");
            var data3D = new DicomData3D();
            data3D.InitByDatasetList(new List<DicomDataset> { prone });
            short[] slice = new short[8], sliceBySize = new short[8];

            // Both overloads must turn the HFP slice the same way.
            data3D.UpdateDicomData(slice, prone, 0);
            data3D.UpdateDicomData(sliceBySize, prone, 0, 4, 2, 1, 2);

            // Bottom-up the slice is 5..8, 1..4; turned by 180 degrees it reads back reversed.
            short[] turned = { 4, 3, 2, 1, 8, 7, 6, 5 };
            Assert.Equal(turned, slice);
            Assert.Equal(turned, sliceBySize);
        }

        [Fact]
        public void Create3dDiocmData_OverFourThousandSlicesOfAnotherSize_FillsTheirOwnVolume()
        {
            string path = Path.GetTempFileName();
            // The first dataset is a 2 x 1 slice. It sets up the first volume, so the 4x2 slices
            // below do not match it.
            DicomTestFiles.Write(path, Slice(1, 2, 1, 0), DicomTestFiles.Bytes(1, 2));
            var data3D = new DicomData3D();
            data3D.InitByDatasetList(new List<DicomDataset> { DicomFile.Open(path).Dataset });
            File.Delete(path);

            // 4096 copies of a 4x2 HFS slice are a different size from the first volume, and they
            // fill the entry at index 1 of DicomDataList.
            data3D.Create3dDiocmData(Enumerable.Repeat(EvenSlice("HFS"), 4096).ToList());

            vtkImageData volume = data3D.DicomDataList[1];
            Assert.Equal(new[] { 4, 2, 4096 }, volume.GetDimensions());
            // 8 * 4095 skips to the last slice, which reads bottom-up as 5..8, 1..4 and so is
            // filled like every other slice.
            Assert.Equal(new short[] { 5, 6, 7, 8, 1, 2, 3, 4 }, DataHelper.GetShortArray(volume).Skip(8 * 4095));
        }

        [Fact]
        public void DicomDataHelper_DecubitusSliceTurnsRowsIntoColumns()
        {
            short[] bottomUp = DicomDataHelper.UpdateDicomData(EvenSlice("HFDL"), 4, 2, 1, 16, 1, 1, 0, "CT");

            // HFDL turns the 4 x 2 bottom-up slice into 2 wide by 4 high.
            short[] turned = DicomDataHelper.FlipDicomData(bottomUp, 4, 2, 1, "HFDL");

            // 2 wide and 4 high: the file's row 0 (1..4) is column 0, its row 1 (5..8) column 1.
            Assert.Equal(new short[] { 5, 6, 7, 8, 1, 2, 3, 4 }, bottomUp);
            Assert.Equal(new short[] { 1, 5, 2, 6, 3, 7, 4, 8 }, turned);
            // Colour: turned half way, the two pixels of three samples trade places whole.
            Assert.Equal(new short[] { 4, 5, 6, 1, 2, 3 }, DicomDataHelper.FlipDicomData(new short[] { 1, 2, 3, 4, 5, 6 }, 2, 1, 3, "HFP"));
        }
    }
}
