/*
 * Loads the DICOM files found directly in a folder into an ImageData, choosing one of three paths
 * based on the first DICOM file. Colour data and scout, localizer or tracker images are read file
 * by file with DicomDataScout, producing one vtkImageData per file. Anything else is passed to
 * DicomData3D as a whole series, together with a perfusion flag from CheckPerfusion. The study and
 * series UIDs are set last, from whichever info the chosen path kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using Dicom;
using Kitware.VTK;

namespace Melvevan.WS.Renderer
{
    public class ImageDataReader
    {
        public static ImageData ReadImageFromDirectory(string path)
        {
            // A missing folder throws before any file is touched.
            if (!Directory.Exists(path))
            {
                throw new Exception("路径不存在");
            }

            // Only top-level files are listed; a file counts as DICOM when DicomFile.Open succeeds
            // on it, and any failure just skips that file.
            var files = Directory.GetFiles(path).ToList();
            List<string> dicoms = new List<string>();
            files.ForEach(file =>
            {
                try
                {
                    DicomFile.Open(file);
                    dicoms.Add(file);
                }
                catch
                {
                }
            });
            if (dicoms.Count() == 0)
            {
                throw new Exception("文件夹不存在dcm文件");
            }
            // Type and sample count come from the first DICOM file in listing order and decide the
            // path for the whole folder; the third Image Type value is used, or an empty string if
            // absent, and samples per pixel default to 1.
            var dataset = DicomFile.Open(dicoms.First()).Dataset;
            var imagetype = dataset.GetValueOrDefault<string>(DicomTag.ImageType, 2, "");
            var samplePerPixel = dataset.GetSingleValueOrDefault<ushort>(DicomTag.SamplesPerPixel, 1);
            ImageData imageData = new ImageData();
            ImageDataInfor imageInfor = new ImageDataInfor();
            imageInfor.path = path;
            if (samplePerPixel == 3)
            {
                foreach (var d in dicoms)
                {
                    DicomDataScout dicomData = new DicomDataScout();
                    dicomData.InitByFilePath(d);
                    int[] dim = new int[] { dicomData.Width, dicomData.Height, dicomData.Layer };
                    double[] spacing = new double[] { dicomData.SpacingX, dicomData.SpacingY, dicomData.SpacingZ };
                    Byte[] data = new Byte[dicomData.DicomData.Length];
                    // Each element of the decoded pixel array is cast to a byte in parallel; the
                    // per-file SamplesPerPixel still chooses the conversion, so single-sample
                    // files in a colour folder go through ShortToImage.
                    Parallel.For(0, data.Length, i => { data[i] = (Byte)dicomData.DicomData[i]; });
                    vtkImageData img = null;
                    if (dicomData.SamplesPerPixel == 3)
                    {
                        img = DataHelper.ByteToImageColor(ref data, dim, spacing);
                    }
                    else
                    {
                        img = DataHelper.ShortToImage(dicomData.DicomData, dim, spacing);
                    }
                    imageData.AddImageData(img);
                    // Only the first file's info is kept, while datasets from every file are
                    // appended.
                    if (imageInfor.dcmInfor == null)
                    {
                        imageInfor.dcmInfor = dicomData.GetDcmInfor();
                    }
                    imageData.SetDicomList(dicomData.GetDicomList());
                    dicomData.Dispose();
                }
            }
            else if (imagetype.ToLower() == "scout" || imagetype.ToLower() == "localizer" || imagetype.ToLower().Contains("tracker"))
            {

                // Matching uses lower-cased text; "tracker" matches anywhere in the value, while
                // "scout" and "localizer" must match exactly.
                foreach (var d in dicoms)
                {
                    DicomDataScout dicomData = new DicomDataScout();
                    dicomData.InitByFilePath(d);
                    int[] dim = new int[] { dicomData.Width, dicomData.Height, dicomData.Layer };
                    double[] spacing = new double[] { dicomData.SpacingX, dicomData.SpacingY, dicomData.SpacingZ };
                    vtkImageData img = DataHelper.ShortToImage(dicomData.DicomData, dim, spacing);
                    imageData.AddImageData(img);
                    if (imageInfor.dcmInfor == null)
                    {
                        imageInfor.dcmInfor = dicomData.GetDcmInfor();
                    }
                    imageData.SetDicomList(dicomData.GetDicomList());
                    dicomData.Dispose();
                }
            }
            else
            {
                DicomData3D dicomData3D = new DicomData3D();
                var isPerfusion = CheckPerfusion(dataset);
                // The series reader gets the folder path rather than the filtered file list, plus
                // 1 or 0 for perfusion.
                dicomData3D.InitBySeriesPath(path, isPerfusion ? 1 : 0);
                double[] spacing = new double[] { dicomData3D.SpacingX, dicomData3D.SpacingY, dicomData3D.SpacingZ };
                dicomData3D.DicomDataList.ForEach(s => { imageData.AddImageData(s); });
                imageInfor.dcmInfor = dicomData3D.GetDcmInfor();
                imageData.SetDicomList(dicomData3D.GetDicomList());
                dicomData3D.Dispose();
            }
            // The UIDs are copied from whichever reader's info was kept above.
            imageInfor.seriesUid = imageInfor.dcmInfor.SeriesInstanceUID;
            imageInfor.studyUid = imageInfor.dcmInfor.StudyInstanceUID;
            imageData.SetImageInfor(imageInfor);
            return imageData;
        }

        /// <summary>
        /// Reports perfusion when one private-tag text reads "PERFUSION" or a creator-scoped
        /// private tag reads "CTP"; each value has trailing NULs trimmed and is upper-cased before
        /// comparison.
        /// </summary>
        private static bool CheckPerfusion(DicomDataset dataset)
        {
            var modality_f = dataset.GetValueOrDefault<string>(new DicomTag(0x1011, 0x0005), 0, "")?.TrimEnd('\0').ToUpper();
            string modality_ctp = "";
            var creator = dataset.GetValueOrDefault<string>(new DicomTag(0x01F1, 0x0010), 0, "")?.TrimEnd('\0').ToUpper();
            // The creator string read above selects the private block for this tag; the tag is
            // read only when present, otherwise the CTP text stays empty.
            DicomTag ctpModality = new DicomTag(0x00E1, 0x1040, new DicomPrivateCreator(creator));
            if (dataset.Contains(ctpModality))
            {
                modality_ctp = dataset.GetString(ctpModality)?.TrimEnd('\0').ToUpper();
            }

            if (modality_f == "PERFUSION" || modality_ctp == "CTP")
            {
                return true;
            }
            return false;
        }
    }

}
