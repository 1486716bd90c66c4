/*
 * Builds VTK volumes from DICOM slices. A series is either read from a folder or handed in as a
 * dataset list, then sorted by slice Z position or instance number, split into consecutive runs of
 * equal size, and each run is turned into one vtkImageData appended to DicomDataList. InitParas
 * must run before Create3dDiocmData or either UpdateDicomData overload, because those read the
 * spacing, samples per pixel, rescale values, modality and patient position it stores from the
 * first dataset. Each UpdateDicomData overload decodes one frame, flips it vertically, converts
 * the samples to short, rotates them by patient position and copies the slice into a shared volume
 * array at its slice index.
 */
using Dicom.Imaging;
using Kitware.VTK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dicom;
using Dicom.Imaging.Codec;

namespace Melvevan.WS.Renderer
{
    public class DicomData3D:IDisposable
    {
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Total slice count of the whole dataset list given to InitParas, not of a single size
        /// group.
        /// </summary>
        public int Layer { get; set; }
        public string PatientName { get; set; }
        private double _rescaleSlope;
        private double _rescaleIntercept;
        private ushort _pixelRepresentation;
        private ushort _bitNum;
        private string _modality;
        public float SpacingX { get; set; }
        public float SpacingY { get; set; }
        public float SpacingZ { get; set; }
        /// <summary>
        /// One volume per group of equally sized slices, in group order.
        /// </summary>
        public List<vtkImageData> DicomDataList { get; set; } = new List<vtkImageData>();
        public int SamplesPerPixel = 1;

        /// <summary>
        /// All readable datasets after sorting; a slice is dropped when it lacks the key its sort
        /// uses.
        /// </summary>
        private List<DicomDataset> datasetList = new List<DicomDataset>();
        /// <summary>
        /// Consecutive runs of datasets with matching Rows and Columns; each run becomes one
        /// volume.
        /// </summary>
        private List<List<DicomDataset>> datasetGroups = new List<List<DicomDataset>>();
        /// <summary>
        /// Parameters of the first dataset, set by InitParas and read later for the patient
        /// position when rotating.
        /// </summary>
        DcmParam dcmInfor;
        bool _disposed;

        /// <summary>
        /// sortType 0 sorts by Z position and 1 by instance number; any other value leaves file
        /// order.
        /// </summary>
        public void InitBySeriesPath(string seriesPath, int sortType)
        {
            DicomDatasetList(seriesPath, sortType);
            // Parameters come from the whole list, so spacing and Layer reflect the first two
            // slices and the total count even when there are several groups.
            InitParas(datasetList);
            datasetGroups.ForEach(s => {
                Create3dDiocmData(s);
            });
        }

        /// <summary>
        /// The caller's list is sorted in place, and slices without a Z position are removed from
        /// it before being copied here.
        /// </summary>
        public void InitByDatasetList(List<DicomDataset> dicomList)
        {
            datasetList.AddRange(SortDicomByZ(dicomList));
            // The same list instance serves as the only group.
            datasetGroups.Add(datasetList);
            InitParas(datasetList);
            Create3dDiocmData(datasetList);
        }


        public void InitParas(List<DicomDataset> dicomList)
        {
            var firstDataset = dicomList[0];
            dcmInfor = new DcmParam(firstDataset);
            // The count is narrowed to ushort, so more than 65535 slices would wrap.
            dcmInfor.ImageCount = (ushort)dicomList.Count;
            Width = dcmInfor.Columns;
            Height = dcmInfor.Rows;
            SamplesPerPixel = dcmInfor.SamplesPerPixel;
            Layer = dcmInfor.ImageCount;
            // PixelSpacing holds row spacing first and column spacing second, so X takes index 1
            // and Y takes index 0.
            SpacingX = dcmInfor.PixelSpacing[1];
            SpacingY = dcmInfor.PixelSpacing[0];
            var firstZ = dcmInfor.ImagePositionPatient[2];
            // A single slice or a colour series gets a nominal Z spacing of 0.1.
            if (dicomList.Count < 2 || SamplesPerPixel == 3)
            {
                SpacingZ = 0.1f;
            }
            else
            {
                // The second slice's Z is read straight from its dataset, since DcmParam only
                // holds the first slice.
                dicomList[1].TryGetValues(DicomTag.ImagePositionPatient, out float[] secondSliceOrigin);
                if (secondSliceOrigin == null || secondSliceOrigin.Length < 3)
                {
                    SpacingZ = 0.1f;
                }
                else
                {
                    // The absolute difference is used because SortDicomByZ orders Z descending;
                    // for example, Z values 10.0 and 7.5 give 2.5.
                    SpacingZ = Math.Abs(secondSliceOrigin[2] - firstZ);
                }

            }

            _rescaleSlope = dcmInfor.RescaleSlope;
            _rescaleIntercept = dcmInfor.RescaleIntercept;
            _pixelRepresentation = dcmInfor.PixelRepresentation;
            _bitNum = dcmInfor.BitsAllocated;
            _modality = dcmInfor.Modality;
            PatientName = dcmInfor.PatientName;
        }

        public DcmParam GetDcmInfor()
        {
            return dcmInfor;
        }

        public List<DicomDataset> GetDicomList()
        {
            return datasetList;
        }

        /// <summary>
        /// Fills slot index of a volume array laid out slice after slice, each slice
        /// Width*Height*SamplesPerPixel shorts, using the sizes stored by InitParas.
        /// </summary>
        public void UpdateDicomData(short[] dicomdata, DicomDataset dicom, int index)
        {
            // Only frame 0 is used, so multi-frame datasets contribute one image.
            var frame = DicomPixelData.Create(dicom).GetFrame(0);

            //dicom文件解码后，得到原始图像数据码流
            byte[] rawData = frame.Data;

            // Bytes per sample by integer division of BitsAllocated; 16 gives 2.
            int dec = _bitNum / 8;

            //翻转图片
            byte[] bottomUpData = new byte[Width * Height * SamplesPerPixel * dec];
            // Row i is written to row Height-i-1 so the image is stored bottom-up; rows are
            // disjoint, so the parallel copies do not overlap.
            Parallel.For(0, Height, i =>
            {
                Buffer.BlockCopy(rawData, i * Width * SamplesPerPixel * dec, bottomUpData,
                  (Height - i - 1) * Width * SamplesPerPixel * dec,
                  Width * SamplesPerPixel * dec);
            });

            short[] dicomData = new short[Width * Height * SamplesPerPixel];

            //SamplesPerPixel为3，或者位深为8，则数据不需要调整
            if (SamplesPerPixel == 3 || _bitNum == 8)
            {
                // Each byte becomes one short, so 8-bit and RGB samples keep their 0–255 values.
                Parallel.For(0, bottomUpData.Length, j =>
                {
                    dicomData[j] = bottomUpData[j];
                });
            }

            else if (_bitNum <= 16)
            {
                //SamplesPerPixel为1，位深为16、12，则数据需特殊处理
                if (_modality.ToUpper().Equals("PT"))
                {
                    // For PT the raw unsigned values are reinterpreted as short with no rescale
                    // applied; values above 32767 become negative.
                    var unsignedData = new ushort[Width * Height * SamplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, j =>
                    {
                        dicomData[j] = (short)(unsignedData[j]);
                    });
                }
                else if (_pixelRepresentation == 0)
                {
                    var unsignedData = new ushort[Width * Height * SamplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, i =>
                    {
                        // For unsigned data the modality rescale is applied before narrowing; for
                        // example, a raw 1024 with slope 1 and intercept -1024 gives 0.
                        dicomData[i] = (short)(unsignedData[i] * _rescaleSlope + _rescaleIntercept);
                    });
                }
                else
                {
                    // For signed data the bytes are copied as they are, with no rescale.
                    Buffer.BlockCopy(bottomUpData, 0, dicomData, 0, bottomUpData.Length);
                }
            }
            else
            {
                //float16, float32, float64为Photometric interpretation (0028, 0004)，can,t handle to display
                throw new Exception("Bits Allocated is more than 16");
            }

            short[] dicomDataFlip = new short[Width * Height * SamplesPerPixel];

            // A 2D rotation matrix whose angle is picked from the patient position: "P" means
            // 180°, "L" and "R" mean quarter turns in opposite directions, and anything else is
            // the identity. "P" is tested first, so it wins over "L" and "R".
            int cos = 1;
            int sin = 0;
            if (dcmInfor.PatientPosition.Contains("P"))
            {
                cos = -1;
            }
            else if (dcmInfor.PatientPosition.Contains("L"))
            {
                sin = 1;
                cos = 0;
            }
            else if (dcmInfor.PatientPosition.Contains("R"))
            {
                sin = -1;
                cos = 0;
            }

            Parallel.For(0, Height, y =>
            {
                Parallel.For(0, Width, x =>
                {
                    //翻转函数，绕中心点((宽-1)/2, (高-1)/2)旋转
                    for (int j = 0; j < SamplesPerPixel; j++)
                    {
                        // Coordinates are doubled and centred so the rotation stays in integers;
                        // with cos -1, pixel (x,y) maps to (Width-1-x, Height-1-y), so x=0 goes to
                        // 3 when Width is 4.
                        int oldx = (2 * x - Width + 1) * cos - (2 * y - Height + 1) * sin;
                        int oldy = (2 * x - Width + 1) * sin + (2 * y - Height + 1) * cos;
                        if (cos == 0)
                        {
                            // For a quarter turn the output rows have Height pixels; with sin 1,
                            // pixel (x,y) lands at column Height-1-y of row x.
                            dicomDataFlip[((oldx + Height - 1) / 2 + (oldy + Width - 1) / 2 * Height) * SamplesPerPixel + j] = dicomData[(x + y * Width) * SamplesPerPixel + j];
                        }
                        else
                        {
                            // For identity or 180° the output keeps the Width row stride.
                            dicomDataFlip[((oldx + Width - 1) / 2 + (oldy + Height - 1) / 2 * Width) * SamplesPerPixel + j] = dicomData[(x + y * Width) * SamplesPerPixel + j];
                        }
                    }
                });
            });

            // Byte offset is slice length times index times 2 bytes per short; a 512x512
            // single-sample slice at index 3 starts at byte 1572864.
            Buffer.BlockCopy(dicomDataFlip, 0, dicomdata, dicomData.Length * index * 2, dicomData.Length * 2);

        }

        /// <summary>
        /// 根据Dicom信息和image数据生成int数组用于VTK的ImageData
        /// </summary>
        /// <param name="dicomdata"></param>
        /// <param name="dicom"></param>
        /// <param name="index"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="samplesPerPixel"></param>
        /// <param name="dec"></param>
        public void UpdateDicomData(short[] dicomdata, DicomDataset dicom, int index, int width, int height,
            int samplesPerPixel, int dec)
        {
            // Same pipeline as the overload above, but sizes and bytes per sample come from the
            // arguments, while bit depth, modality, rescale and patient position still come from
            // InitParas.
            var frame = DicomPixelData.Create(dicom).GetFrame(0);

            //dicom文件解码后，得到原始图像数据码流
            byte[] rawData = frame.Data;

            //翻转图片
            byte[] bottomUpData = new byte[rawData.Length];
            // The flip buffer matches the decoded frame length rather than the given sizes, so the
            // given sizes must describe that frame.
            Parallel.For(0, height, i =>
            {
                Buffer.BlockCopy(rawData, i * width * samplesPerPixel * dec, bottomUpData,
                    (height - i - 1) * width * samplesPerPixel * dec,
                    width * samplesPerPixel * dec);
            });

            short[] dicomData = new short[width * height * samplesPerPixel];
            //SamplesPerPixel为3，或者位深为8，则数据不需要调整
            if (samplesPerPixel == 3 || _bitNum == 8)
            {
                Parallel.For(0, bottomUpData.Length, j =>
                {
                    dicomData[j] = bottomUpData[j];
                });
            }
            else if (_bitNum <= 16)
            {
                //SamplesPerPixel为1，位深为16、12，则数据需特殊处理
                if (_modality.ToUpper().Equals("PT"))
                {
                    var unsignedData = new ushort[width * height * samplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, j =>
                    {
                        dicomData[j] = (short)(unsignedData[j]);
                    });
                }
                else if (_pixelRepresentation == 0)
                {
                    var unsignedData = new ushort[width * height * samplesPerPixel];
                    Buffer.BlockCopy(bottomUpData, 0, unsignedData, 0, bottomUpData.Length);
                    Parallel.For(0, unsignedData.Length, i =>
                    {
                        dicomData[i] = (short)(unsignedData[i] * _rescaleSlope + _rescaleIntercept);
                    });
                }
                else
                {
                    Buffer.BlockCopy(bottomUpData, 0, dicomData, 0, bottomUpData.Length);
                }
            }
            else
            {
                //float16, float32, float64为Photometric interpretation (0028, 0004)，can,t handle to display
                throw new Exception("Bits Allocated is more than 16");
            }

            short[] dicomDataFlip = new short[width * height * samplesPerPixel];

            int cos = 1;
            int sin = 0;
            // Uses dcmInfor, so InitParas must already have run or this throws.
            if (dcmInfor.PatientPosition.Contains("P"))
            {
                cos = -1;
            }
            else if (dcmInfor.PatientPosition.Contains("L"))
            {
                sin = 1;
                cos = 0;
            }
            else if (dcmInfor.PatientPosition.Contains("R"))
            {
                sin = -1;
                cos = 0;
            }

            Parallel.For(0, height, y =>
            {
                Parallel.For(0, width, x =>
                {
                    //翻转函数，绕中心点((宽-1)/2, (高-1)/2)旋转
                    for (int j = 0; j < samplesPerPixel; j++)
                    {
                        int oldx = (2 * x - width + 1) * cos - (2 * y - height + 1) * sin;
                        int oldy = (2 * x - width + 1) * sin + (2 * y - height + 1) * cos;
                        if (cos == 0)
                        {
                            dicomDataFlip[((oldx + height - 1) / 2 + (oldy + width - 1) / 2 * height) * samplesPerPixel + j] = dicomData[(x + y * width) * samplesPerPixel + j];
                        }
                        else
                        {
                            dicomDataFlip[((oldx + width - 1) / 2 + (oldy + height - 1) / 2 * width) * samplesPerPixel + j] = dicomData[(x + y * width) * samplesPerPixel + j];
                        }
                    }
                });
            });

            // Slot index is counted in whole slices of width*height*samplesPerPixel shorts.
            Buffer.BlockCopy(dicomDataFlip, 0, dicomdata, dicomData.Length * index * 2, dicomData.Length * 2);
        }

        /// <summary>
        /// Forces a full garbage collection after marking the object disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.Collect();
        }


        /// <summary>
        /// 读取指定dicom路径返回文件路径集合
        /// 然后再进行排序
        /// </summary>
        /// <param name="dicomPath"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        private void DicomDatasetList(string dicomPath, int sortType)
        {
            // Fails early when the folder is missing, before any file is read.
            if (!Directory.Exists(dicomPath))
            {
                throw new Exception("路径不存在");
            }

            List<string> dicoms = new List<string>();
            // Each file is opened once as a test; files that throw on open are skipped silently.
            Directory.GetFiles(dicomPath).ToList().ForEach(file =>
            {
                try
                {
                    DicomFile.Open(file);
                    dicoms.Add(file);
                }
                catch (Exception)
                {

                }
            });

            if (dicoms.Count()==0)
            {
                throw new Exception("文件夹不存在dcm文件");
            }

            // Accepted files are opened a second time, synchronously through Result, to keep their
            // datasets.
            datasetList = dicoms.Select(s=> DicomFile.OpenAsync(s).Result.Dataset).ToList();

            // Sorting happens only when no dataset has three samples per pixel; colour series keep
            // directory order.
            if (CheckSamplesPerPixel(datasetList))
            {
                //验证图片是否为彩色图，实体图
                datasetList.First().TryGetValues(DicomTag.ImagePositionPatient, out float[] firstSliceOrigins);
                // Without a 3-value ImagePositionPatient on the first dataset, sorting falls back
                // to instance number.
                sortType = firstSliceOrigins == null || firstSliceOrigins.Length < 3 ? 1 : sortType;
                switch (sortType)
                {
                    case 0: SortDicomByZ(datasetList); break;
                    case 1: SortDicomByNumber(datasetList); break;
                }
            }

            // If sorting removed every dataset, indexing element 0 here throws.
            datasetGroups.Add(new List<DicomDataset>() { datasetList[0] });
            for (int i = 1; i < datasetList.Count(); i++)
            {
                // Missing Rows or Columns count as 1 for this comparison.
                int rows = datasetList[i - 1].GetSingleValueOrDefault(DicomTag.Rows, 1);
                int rowsNow = datasetList[i].GetSingleValueOrDefault(DicomTag.Rows, 1);
                int columns = datasetList[i - 1].GetSingleValueOrDefault(DicomTag.Columns, 1);
                int columnsNow = datasetList[i].GetSingleValueOrDefault(DicomTag.Columns, 1);
                // Only neighbours are compared, so sizes 512, 512, 256, 512 form three groups.
                if (rows == rowsNow && columns == columnsNow)
                {
                    datasetGroups.Last().Add(datasetList[i]);
                }
                else
                {
                    datasetGroups.Add(new List<DicomDataset>() { datasetList[i] });
                }

            }

        }

        /// <summary>
        /// Returns false as soon as any dataset reports three samples per pixel.
        /// </summary>
        private bool CheckSamplesPerPixel(List<DicomDataset> dicoms)
        {
            foreach (var d in dicoms)
            {
                if (d.GetSingleValueOrDefault(DicomTag.SamplesPerPixel, (ushort)1) == 3)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 用于按照z轴排序整个序列
        /// </summary>
        /// <param name="dicomItems"></param>
        private List<DicomDataset> SortDicomByZ(List<DicomDataset> dicomItems)
        {
            // Collects slices whose third ImagePositionPatient value is missing, so they can be
            // removed after sorting.
            List<DicomDataset> uselessDataset = new List<DicomDataset>();
            dicomItems.Sort(
                 (x, y) =>
                 {
                     // NaN is the default for a missing value; CompareTo treats NaN as equal to
                     // NaN, which is how the check works.
                     double x1 = x.GetValueOrDefault(DicomTag.ImagePositionPatient, 2, double.NaN);
                     if (double.NaN.CompareTo(x1) == 0)
                     {
                         if (!uselessDataset.Contains(x))
                         {
                             uselessDataset.Add(x);
                         }
                         // A slice without Z is ordered after the other slice.
                         return 1;
                     }
                     double y1 = y.GetValueOrDefault(DicomTag.ImagePositionPatient, 2, double.NaN);
                     if (double.NaN.CompareTo(y1) == 0)
                     {
                         if (!uselessDataset.Contains(y))
                         {
                             uselessDataset.Add(y);
                         }
                         return -1;
                     }
                     // Comparing y with x gives descending Z order.
                     return y1.CompareTo(x1);
                 }
             );
            // Removal happens after Sort finishes, because the list cannot be changed while it is
            // being sorted.
            uselessDataset.ForEach(s=>{
                dicomItems.Remove(s);
            });
            return dicomItems;
        }


        /// <summary>
        /// 用于按照number排序整个序列
        /// </summary>
        /// <param name="dicomItems"></param>
        /// <returns></returns>

        private List<DicomDataset> SortDicomByNumber(List<DicomDataset> dicomItems)
        {
            List<DicomDataset> uselessDataset = new List<DicomDataset>();
            dicomItems.Sort(
                (x, y) =>
                {
                    // -1 stands for a missing InstanceNumber, so a slice that really holds -1 is
                    // removed too.
                    int xNumber = x.GetSingleValueOrDefault(DicomTag.InstanceNumber, -1);
                    if (xNumber.CompareTo(-1) == 0)
                    {
                        if (!uselessDataset.Contains(x))
                        {
                            uselessDataset.Add(x);
                        }
                        // A slice without a number is ordered before the other slice, then removed
                        // below.
                        return -1;
                    }
                    int yNumber = y.GetSingleValueOrDefault(DicomTag.InstanceNumber, -1);
                    if (yNumber.CompareTo(-1) == 0)
                    {
                        if (!uselessDataset.Contains(y))
                        {
                            uselessDataset.Add(y);
                        }
                        return 1;
                    }
                    // Ascending instance number.
                    return xNumber.CompareTo(yNumber);
                }
            );
            uselessDataset.ForEach(s =>
            {
                dicomItems.Remove(s);
            });
            return dicomItems;
        }

        /// <summary>
        /// 格式化dicom数据
        /// </summary>
        /// <param name="dicomList"></param>
        public void Create3dDiocmData(List<DicomDataset> dicomList)
        {
            //根据Dicom信息获得图像宽度，高度，个数及其各相关参数
            ushort width = dicomList.First().GetSingleValueOrDefault(DicomTag.Columns, (ushort)512);
            // Defaults apply when a tag is missing: 512 for rows and columns, 1 sample, 16 bits,
            // signed, slope 1, intercept 0.
            ushort height = dicomList.First().GetSingleValueOrDefault(DicomTag.Rows, (ushort)512);
            int imagesCount = dicomList.Count();
            ushort samplesPerPixel = dicomList.First().GetSingleValueOrDefault(DicomTag.SamplesPerPixel, (ushort)1);
            ushort bitsAllocated = dicomList.First().GetSingleValueOrDefault(DicomTag.BitsAllocated, (ushort)16);
            ushort pixelRepresentation = dicomList.First().GetSingleValueOrDefault(DicomTag.PixelRepresentation, (ushort)1);
            double rescaleSlope = dicomList.First().GetSingleValueOrDefault(DicomTag.RescaleSlope, 1.0);
            double rescaleIntercept = dicomList.First().GetSingleValueOrDefault(DicomTag.RescaleIntercept, 0.0);
            // Trailing NUL padding is stripped from the modality so it compares cleanly later.
            string modality = dicomList.First().GetSingleValueOrDefault(DicomTag.Modality, "").TrimEnd('\0');


            // Spacing comes from InitParas, not from this group.
            double[] spacing = new double[] { SpacingX, SpacingY, SpacingZ };
            //不超过4095，则只用创建一个数据容器
            if (imagesCount * SamplesPerPixel < 4096)
            {
                // Up to 4095 sample planes fit in a single array; for example, 4095 single-sample
                // slices stay here and 4096 go to the chunked path.
                short[] dicomData = new short[width * height * imagesCount * samplesPerPixel];
                // Each slice writes its own slot, so the parallel iterations never overlap.
                Parallel.For(0, imagesCount, i =>
                {
                    var sliceData = DicomDataHelper.UpdateDicomData(dicomList[i], width, height, samplesPerPixel,
                        bitsAllocated, pixelRepresentation, rescaleSlope, rescaleIntercept, modality);
                    Buffer.BlockCopy(sliceData, 0, dicomData, sliceData.Length * i * 2, sliceData.Length * 2);
                });

                // Volume dimensions are columns, rows and slice count.
                int[] newDim = new[] { width, height, imagesCount };
                //转得到vtkImageData
                var vtkImgData = DataHelper.ShortToImage(dicomData, newDim, spacing);

                DicomDataList.Add(vtkImgData);
            }
            //之前受限于分配空间的大小问题，用过多个vtkImageData组成resliceImageData，后证明此，内存分配达到上限后，再分配很容易出现异常
            //来省去内存预分配，转而使用多余4095，分多个数组存储这一大块数据，数据会大于上限（还不知道此上限到底是多少）容易异常退出，
            else
            {
                // Larger series are split into chunks of 4095 sample planes, each in its own
                // array, and joined by ShortToImage.
                List<short[]> dicomDataList = new List<short[]>();
                int index = 0;
                short[] dicomData;
                // The loop runs while the remaining planes exceed 4095; for example, 10000
                // single-sample slices make chunks starting at 0 and 4095, and the remaining 1810
                // slices start at 8190.
                while (imagesCount * SamplesPerPixel > 4095)
                {
                    // imagesCount tracks the slices not yet placed, and index is the first slice
                    // of the current chunk.
                    imagesCount = imagesCount - 4095 / SamplesPerPixel;
                    // With three samples, 4095/3 = 1365 slices fill these 4095 planes exactly.
                    dicomData = new short[width * height * 4095];
                    Parallel.For(0, 4095 / SamplesPerPixel, i =>
                    {
                        var sliceData = DicomDataHelper.UpdateDicomData(dicomList[i + index],
                            width, height, samplesPerPixel, bitsAllocated,
                            pixelRepresentation, rescaleSlope,
                            rescaleIntercept, modality);
                        Buffer.BlockCopy(sliceData, 0, dicomData, sliceData.Length * i * 2, sliceData.Length * 2);
                    });
                    dicomDataList.Add(dicomData);
                    index += 4095 / SamplesPerPixel;
                }

                // The final chunk holds whatever remains after the full chunks.
                dicomData = new short[width * height * imagesCount];
                Parallel.For(0, imagesCount, i =>
                {
                    var sliceData = DicomDataHelper.UpdateDicomData(dicomList[i + index],
                        width, height, samplesPerPixel, bitsAllocated,
                        pixelRepresentation, rescaleSlope,
                        rescaleIntercept, modality);
                    Buffer.BlockCopy(sliceData, 0, dicomData, sliceData.Length * i * 2, sliceData.Length * 2);
                });

                dicomDataList.Add(dicomData);

                // The Z dimension is the full group size, not the size of the last chunk.
                int[] newDim = new[] { width, height, dicomList.Count() };
                //转得到vtkImageData
                var vtkImgData = DataHelper.ShortToImage(dicomDataList, newDim, spacing);
                DicomDataList.Add(vtkImgData);
            }
        }

        /// <summary>
        /// Only sets the disposed flag; a second call returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _disposed = true;
        }
    }
}
