/*
 * Defines one overlay text setting, made of a display label, an optional short label, a property
 * name string and a corner, and builds a shared static list of these settings. The static
 * constructor fills the list once, before the first use of CornerConfigTempList, in a fixed order
 * grouped by corner. Entries marked Hidden stay in the list with that corner value. The list field
 * and every property are publicly writable, so any code can reorder, replace or edit entries, and
 * every reader of the list sees those changes.
 */
using System;
using System.Collections.Generic;

namespace Melvevan.WS.Renderer
{
    /// <summary>
    /// 角落文字配置缓存
    /// </summary>
    public class DcmCornerConfigTemp
    {
        /// <summary>
        ///显示名字 
        /// </summary>
        private string showName;

        /// <summary>
        /// 代表参数简写
        /// </summary>
        private string winName;

        /// <summary>
        /// 属性名
        /// </summary>
        private string property;

        /// <summary>
        /// 配置角落
        /// </summary>
        private CornerNames corner;

        /// <summary>
        ///显示名字 
        /// </summary>
        public string ShowName
        {
            get { return showName; }
            set { showName = value; }
        }

        /// <summary>
        /// 代表参数简写
        /// </summary>
        public string WinName
        {
            get { return winName; }
            set { winName = value; }
        }

        /// <summary>
        /// 属性名
        /// </summary>
        public string Property
        {
            get { return property; }
            set { property = value; }
        }

        /// <summary>
        /// 配置角落
        /// </summary>
        public CornerNames Corner
        {
            get { return corner; }
            set { corner = value; }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="showName"></param>
        /// <param name="winName"></param>
        /// <param name="property"></param>
        /// <param name="corner"></param>
        public DcmCornerConfigTemp(string showName, string winName, string property, CornerNames corner)
        {
            // Assigns through the properties without checking any argument, so null labels or
            // names are stored as given.
            ShowName = showName;
            WinName = winName;
            Property = property;
            Corner = corner;
        }
    }

    /// <summary>
    /// 角落文字配置缓存列表
    /// </summary>
    public class CornerConfigTempList
    {
        /// <summary>
        /// 全局的缓存列表
        /// </summary>
        public static List<DcmCornerConfigTemp> DcmCornerConfigTempList;
        /// <summary>
        /// Runs once, before the list is first accessed; within each corner, list order follows the
        /// order of these lines.
        /// </summary>
        static CornerConfigTempList()
        {
            DcmCornerConfigTempList = new List<DcmCornerConfigTemp>();
            // WinName is null where an entry has no short label; only some entries, such as kV or
            // WW, carry one.
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Patient ID", null, "PatientID", CornerNames.LeftTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Series No.  Image No./All images", null, "SeriesNumber", CornerNames.LeftTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Patient Name", null, "PatientName", CornerNames.LeftTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Gender/Age", null, "Gender", CornerNames.LeftTop));
            // Birthdate sits among the top-left entries here but is set to Hidden, so the corner
            // value, not the position in this block, places it.
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Birthdate", null, "PatientBirthDate", CornerNames.Hidden));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Contrast", null, "ContrastBolusAgent", CornerNames.LeftTop));

            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Institution Name", null, "InstitutionName", CornerNames.RightTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Manufacturer", null, "Manufacturer", CornerNames.RightTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Acquisition Date ", null, "AcquisitionDate", CornerNames.RightTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Acquisition Time", null, "AcquisitionTime", CornerNames.RightTop));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Patient Orientation", null, "PatientPosition", CornerNames.RightTop));

            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Scan Type", null, "ScanSeriesType", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("kV", "kV", "KVP", CornerNames.LeftBottom));
            // Property strings are stored exactly as written, including their case, as with ma
            // here; this class does not check them against any other names.
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("mA and Rotation Time", "mA", "ma", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Tube Position", "Tube", "TubePosition", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Gantry Tilt", "Tilt", "GrantryTilt", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Pitch", "Pitch", "SpiralPitchFactor", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Kernel", null, "ConvolutionKernel", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("FilterType", "Filter", "FilterType", CornerNames.LeftBottom));
            // Matrix is paired with the Rows property only.
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Matrix", "Matrix", "Rows", CornerNames.LeftBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Comments", null, "StudyDescription", CornerNames.LeftBottom));

            // These three entries use Hidden and are listed together, apart from the visible
            // corners.
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Operator’s Initials", null, "OperatorsName", CornerNames.Hidden));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Expose Time", "ET", "ExposureTime", CornerNames.Hidden));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("mAs", "mAs", "Exposure", CornerNames.Hidden));

            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Slice Thickness", "ST", "SliceThickness", CornerNames.RightBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Slice Position", "SP", "SliceLocation", CornerNames.RightBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Scan Length", "SL", "ScanLength", CornerNames.RightBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("DFOV", "DFOV", "ReconstructionDiameter", CornerNames.RightBottom));
            // Window Level and Window Width each get their own entry, with short labels WL and WW,
            // tied to WindowCenter and WindowWidth.
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Window Level", "WL", "WindowCenter", CornerNames.RightBottom));
            DcmCornerConfigTempList.Add(new DcmCornerConfigTemp("Window Width", "WW", "WindowWidth", CornerNames.RightBottom));
        }
    }
}
