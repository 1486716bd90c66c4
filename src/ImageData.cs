/*
 * Holds one loaded series: a list of vtkImageData, the DICOM datasets they were built from, an
 * info object, type and path labels, and a counter. The copy constructor deep-copies the images
 * and datasets but shares the info object. The counter is plain arithmetic that callers must raise
 * and lower themselves.
 */
using Dicom;
using Kitware.VTK;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvevan.WS.Renderer
{
    public class ImageData
    {
        private List<vtkImageData> dataList;
        private ImageDataInfor imageInfor;
        /// <summary>
        /// Manual count, changed only through AddReferenceCount and ReduceReferenceCount; nothing
        /// here releases data when it reaches zero.
        /// </summary>
        private int referenceCount;
        private int dataCount;
        private string dataType = "unknown";
        private string dataPath = "unknown";
        private List<DicomDataset> dicoms = new List<DicomDataset>();

        public ImageData()
        {
            dataList = new List<vtkImageData>();
        }

        /// <summary>
        /// Images are deep-copied with DeepCopy and each DicomDataset is copied into a new one, so
        /// the copy can be changed independently. imageInfor is assigned by reference and stays
        /// shared with the source, and the counter's current value is carried over.
        /// </summary>
        public ImageData(ImageData srcObject)
        {
            this.dataList = new List<vtkImageData>();
            for (int i = 0; i < srcObject.GetImageCount(); i++)
            {
                vtkImageData img = new vtkImageData();
                img.DeepCopy(srcObject.GetImage(i));
                this.dataList.Add(img);
            }
            dicoms = new List<DicomDataset>();
            foreach (var item in srcObject.GetDicomList())
            {
                var newdicom = new DicomDataset();
                item.CopyTo(newdicom);
                dicoms.Add(newdicom);
            }
            this.dataType = srcObject.GetDataType();
            this.dataPath = srcObject.GetDataPath();
            this.imageInfor = srcObject.GetImageInfor();
            this.referenceCount = srcObject.GetReferenceCount();
        }

        /// <summary>
        /// 获取第一个图
        /// </summary>
        /// <returns></returns>
        public vtkImageData GetImage()
        {
            // Throws ArgumentOutOfRangeException when no image has been added.
            return dataList.ElementAt(0);
        }

        public vtkImageData GetImage(int n)
        {
            return dataList.ElementAt(n);
        }

        /// <summary>
        /// 添加图片
        /// </summary>
        /// <param name="img"></param>
        public void AddImageData(vtkImageData img)
        {
            dataList.Add(img);
        }

        /// <summary>
        /// 设置类型
        /// </summary>
        /// <param name="s"></param>
        public void SetDataType(string s)
        {
            dataType = s;
        }

        /// <summary>
        /// 获取当前图像的类型
        /// </summary>
        /// <returns></returns>
        public string GetDataType()
        {
            return dataType;
        }


        /// <summary>
        /// 设置数据加载位置
        /// </summary>
        /// <param name="s"></param>
        public void SetDataPath(string s)
        {
            this.dataPath = s;
        }

        /// <summary>
        /// 获取数据加载位置
        /// </summary>
        /// <returns></returns>
        public string GetDataPath()
        {
            return dataPath;
        }

        /// <summary>
        /// 设置第n张图片，下标从0开始
        /// </summary>
        /// <param name="n"></param>
        /// <param name="imageData"></param>
        public void SetImageData(int n, vtkImageData imageData)
        {
            // Replaces an existing entry only; n must be below GetImageCount or the list indexer
            // throws.
            dataList[n] = imageData;
        }

        public void SetImageInfor(ImageDataInfor infor)
        {
            imageInfor = infor;
        }

        public ImageDataInfor GetImageInfor()
        {
            return imageInfor;
        }

        public void SetDicomList(List<DicomDataset> dicomlist)
        {
            // Appends rather than replaces, so repeated calls accumulate datasets; the reader
            // relies on this by calling it once per file.
            this.dicoms.AddRange(dicomlist);
        }

        public int GetDicomCount()
        {
            return this.dicoms.Count;
        }

        public List<DicomDataset> GetDicomList()
        {
            // Returns the live list, which callers share with this object.
            return this.dicoms;
        }

        /// <summary>
        /// 获取imageData个数
        /// </summary>
        /// <returns></returns>
        public int GetImageCount()
        {
            return dataList.Count();
        }

        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        public List<vtkImageData> GetImageList()
        {
            // Returns the live list, not a copy.
            return dataList;
        }

        public void Clear()
        {
            // Drops only the images and the info; datasets, type, path and counter keep their
            // values.
            imageInfor = null;
            dataList.Clear();
        }

        public int GetReferenceCount()
        {
            return this.referenceCount;
        }

        public void AddReferenceCount()
        {
            this.referenceCount++;
        }

        public void ReduceReferenceCount()
        {
            this.referenceCount--;
        }


    }

    public class ImageDataInfor
    {
        public DcmParam dcmInfor { get; set; }
        /// <summary>
        /// Defaults are the literal text "null", not null references, until the reader assigns the
        /// UIDs and path.
        /// </summary>
        public string studyUid { get; set; } = "null";
        public string seriesUid { get; set; } = "null";
        public string path { get; set; } = "null";
    }
}
