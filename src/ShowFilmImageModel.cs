/*
 * Assigns every slice of several image series a page and a position on that page, with a fixed
 * number of positions per page. InitShowFilmImageList flattens the series into per-slice items,
 * then walks them in order, skipping entries already marked deleted, creating entries for new
 * slices and renumbering kept ones, and sets pageTotal from the highest page used. The other
 * classes hold per-series slice counts, per-slice index records and a set of view values.
 */
using Kitware.VTK;
using Melvevan.WS.Service;
using System.Collections.Generic;
using System.Linq;

namespace Melvevan.WS.Renderer
{
    public class ShowFilmImageModel
    {
        public int pageTotal;
        public List<ShowFilmImage> FilmImageList;
        public List<ShowImageDataItem> ShowImageDataItemList;

        public List<ShowFilmImage> InitShowFilmImageList(int PositionCount, List<ShowImageData> ImageDataList, List<ShowFilmImage> oldFilmImageList)
        {
            // Rebuilt on each call, so an item's GlobalIndex equals its place in the list and is
            // used to index it below.
            ShowImageDataItemList = new List<ShowImageDataItem>();
            if (oldFilmImageList == null)
            {
                oldFilmImageList = new List<ShowFilmImage>();
            }
            int AllIndex = 0;
            int imageCount = 0;
            for (int i = 0; i < ImageDataList.Count; i++)
            {
                imageCount = ImageDataList[i].ImageCount;
                for (int j = 0; j < imageCount; j++)
                {
                    ShowImageDataItem sid = new ShowImageDataItem();
                    sid.GlobalIndex = AllIndex;
                    sid.Index = i;
                    sid.SliceIndex = j;
                    sid.ImageCount = imageCount;
                    AllIndex++;
                    ShowImageDataItemList.Add(sid);
                }
            }

            int targetCount = ImageDataList.Sum((t) => { return t.ImageCount; });
            int PageIndex = 0;
            int PositionIndex = 0;
            int sumIndex = 0;
            // Deleted entries keep their old page and position and take no slot. With
            // PositionCount 4 and series of 3 and 2 slices, the five slices fill page 0 positions
            // 0-3 and page 1 position 0, so pageTotal is 2; if entry 1 is deleted, the other four
            // fit on page 0 and pageTotal is 1.
            for (int i = 0; i < targetCount; i++)
            {
                if (i < oldFilmImageList.Count && oldFilmImageList[i].isDeleted)
                {
                    continue;
                }
                // PositionCount must be nonzero, since a zero divisor throws once the second slot
                // is reached.
                if (PositionIndex > 0 && PositionIndex % PositionCount == 0)
                {
                    PageIndex++;
                    PositionIndex = 0;
                }
                if (i >= oldFilmImageList.Count)
                {
                    ShowFilmImage sfi = new ShowFilmImage();
                    sfi.GlobalIndex = i;
                    sfi.PageIndex = PageIndex;
                    sfi.PositionIndex = PositionIndex;
                    sfi.VtkImageDataIndex = ShowImageDataItemList[i].Index;
                    sfi.SliceIndex = ShowImageDataItemList[i].SliceIndex;
                    sfi.ImageCount = ShowImageDataItemList[i].ImageCount;
                    oldFilmImageList.Add(sfi);
                }
                else
                {
                    oldFilmImageList[i].PageIndex = PageIndex;
                    oldFilmImageList[i].PositionIndex = PositionIndex;
                }
                PositionIndex++;
                sumIndex++;
            }
            // Counts every non-deleted entry, including any beyond targetCount from a longer list
            // passed in; with none, the total is 0.
            if (oldFilmImageList.Where((t) => { return !t.isDeleted; }).ToList().Count > 0)
            {
                pageTotal = oldFilmImageList.Where((t) => { return !t.isDeleted; }).Max((t) => { return t.PageIndex; }) + 1;
            }
            else
            {
                pageTotal = 0;
            }
            // The list passed in is changed in place and returned; a new list is made only when
            // null was passed.
            return oldFilmImageList;
        }
        private int GetImageCount(vtkImageData imageData)
        {
            return imageData.GetDimensions()[2];
        }

    }

    public class GlobalDicomOpreateModel
    {
        public bool isMirH { get; set; }
        public bool isMirV { get; set; }
        public double rollAngle { get; set; }
        public double rotate { get; set; }
        public double WW { get; set; }
        public double WL { get; set; }
        public double zoom { get; set; }
        public double[] cameraPositionTrans { get; set; }
        public double[] cameraFocalPointTrans { get; set; }

        public GlobalDicomOpreateModel()
        {
            this.isMirH = false;
            this.isMirV = false;
            this.rotate = 0;
            this.WW = 0;
            this.WL = 0;
            this.zoom = 0;
            this.cameraPositionTrans = new double[3];
            this.cameraFocalPointTrans = new double[3];
        }
        public double[] TransLate(double[] source, double[] trans)
        {
            // Adds trans to source in place and returns the same array.
            source[0] = source[0] + trans[0];
            source[1] = source[1] + trans[1];
            source[2] = source[2] + trans[2];
            return source;
        }
        public void Free()
        {
            this.isMirH = false;
            this.isMirV = false;
            this.rotate = 0;
            this.WW = 0;
            this.WL = 0;
            this.zoom = 0;
            // Fresh arrays are assigned, so arrays a caller still holds keep their old values.
            this.cameraPositionTrans = new double[3];
            this.cameraFocalPointTrans = new double[3];
        }
    }
    public class ShowImageData
    {
        public int Index;
        public int ImageCount;
    }

    public class ShowImageDataItem
    {
        public int GlobalIndex;
        public int Index;
        public int SliceIndex;
        public int ImageCount;
    }
}
