/*
 * Builds the multi-line text drawn in the corners of an image view from one DcmParam.
 * GetCornerInfo walks a caller-supplied list of item names in order. For each name it knows, it
 * asks GetCornerParamWinShowStr for the value, which reads a DcmParam property by reflection or
 * falls back to the DcmInfoList name/value pairs. That value can be prefixed with a label from
 * CornerConfigTempList. Several items are shown only for certain scan series types or while the
 * static Is3D switch is off. Lines are joined with CRLF and the last break is removed; all state
 * here is static and shared by every caller.
 */
using System;
using System.Linq;
using System.Text;

namespace Melvevan.WS.Renderer
{
    public class DcmCornerInfoService
    {
        /// <summary>
        /// Every member is static, so an instance carries no state of its own.
        /// </summary>
        public DcmCornerInfoService() { }
        /// <summary>
        /// Static, so one value is shared across all callers and calls; GetCornerInfo clears it at
        /// the start of each call and sets it when the list contains "WindowWidth".
        /// </summary>
        private static bool IsWWInfoShow = false;

        private static bool IsWLInfoShow = false;
        /// <summary>
        /// Public static switch read by GetCornerInfo: while true, series/image number, slice
        /// thickness, slice location, scan length and scan series type are left out.
        /// </summary>
        public static bool Is3D;

        #region 角落信息

        /// <summary>
        /// 获取一个cornerinfo属性值
        /// </summary>
        /// <param name="DcmParam">要显示的dcm参数</param>
        /// <param name="PropertyName">属性名</param>
        /// <param name="IsDisplayParamName">是否需要显示参数名</param>
        /// <param name="separator">参数间的分隔符</param>
        /// <param name="timeFormat">时间格式</param>
        /// <returns></returns>
        private static string GetCornerParamWinShowStr(string PropertyName, DcmParam DcmParam, bool IsDisplayParamName, string separator, string timeFormat = "")
        {
            // Returns the value text plus separator, or "" when nothing usable is found. A
            // property on DcmParam is tried first; the DcmInfoList pairs are the fallback. When
            // IsDisplayParamName is true, the value is passed through GetNormalWinShowStr to gain
            // a label.
            StringBuilder sb = new StringBuilder();
            var propertyValue = "";
            //通过反射获取
            try
            {
                // The property match ignores case, so "ma" can find a property named "MA". If no
                // property matches, GetProperty yields null and the GetValue call throws; the
                // empty catch below absorbs it and the fallback lookup runs instead.
                var value = typeof(DcmParam).GetProperty(PropertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase).GetValue(DcmParam, null);
                if (value != null)
                {
                    propertyValue = typeof(DcmParam).GetProperty(PropertyName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase).GetValue(DcmParam, null).ToString();
                    // Only the two exact format strings "MM/dd/yyyy" and "HH:mm:ss" trigger
                    // conversion. Any other non-empty format, or a conversion that yields no
                    // value, leaves the raw text unchanged.
                    if (!string.IsNullOrEmpty(timeFormat))
                    {
                        DateTime? nDateTime = null;
                        if (timeFormat == "MM/dd/yyyy")
                        {
                            nDateTime = DcmConvert.ToDate(propertyValue);
                        }
                        else if (timeFormat == "HH:mm:ss")
                        {
                            nDateTime = DcmConvert.ToTime(propertyValue);
                        }

                        if (nDateTime.HasValue)
                        {
                            // Invariant culture keeps "/" and ":" literal whatever the machine's
                            // locale; a date of 5 March 1980 prints as "03/05/1980".
                            propertyValue = nDateTime.Value.ToString(timeFormat, System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }
                    if (IsDisplayParamName)
                    {
                        sb.Append(GetNormalWinShowStr(propertyValue, PropertyName));
                    }
                    else
                    {
                        sb.Append(propertyValue);
                    }
                    // The separator is added only after visible text. A missing value therefore
                    // returns "", which lets callers' whitespace checks drop the whole line.
                    if (!string.IsNullOrWhiteSpace(sb.ToString()))
                        sb.Append(separator);
                }
            }
            catch (Exception e) { }

            //通过键值对获取
            if (sb.ToString() == "")
            {
                // Reached when the reflection path left the builder empty: no such property, a
                // null or empty value, or an exception before anything was appended. The first
                // DcmInfoList entry whose name matches ignoring case wins. Its separator is
                // appended even when its Value is empty. This code is outside the try, so an
                // exception here reaches GetCornerInfo.
                DcmInfo dicomInfo = DcmParam.DcmInfoList.FirstOrDefault(s => s.Name.ToLower().Equals(PropertyName.ToLower()));
                if (dicomInfo != null)
                {
                    sb.Append(dicomInfo.Value + separator);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// True only for the six listed series type names, compared as exact strings. Scout, any
        /// other name and null give false. GetCornerInfo uses it to gate items that are shown only
        /// for those six types.
        /// </summary>
        private static bool IsNotScoutSeriesTypeInCT(string seriesType)
        {
            return seriesType == SeriesTypes.Axial.ToString() || seriesType == SeriesTypes.Helical.ToString() || seriesType == SeriesTypes.Cardiac.ToString() ||
                seriesType == SeriesTypes.Locator.ToString() || seriesType == SeriesTypes.Tracker.ToString() ||
                seriesType == SeriesTypes.Perfusion.ToString();
        }

        /// <summary>
        /// 获取某些角落信息
        /// </summary>
        /// <param name="CornerInfoNameArr">类型名称数组</param>
        /// <param name="DcmParam">dcm文件参数</param>
        /// <returns>角落信息</returns>
        public static string GetCornerInfo(string[] CornerInfoNameArr, DcmParam DcmParam)
        {
            // Builds the corner text by appending one line per recognised name, in the order the
            // names appear in CornerInfoNameArr. Unknown names add nothing, and a repeated name
            // repeats its line.
            string result = string.Empty;
            try
            {
                // Both flags are cleared first so they reflect only the list passed to this call.
                IsWWInfoShow = false;

                IsWLInfoShow = false;

                // A null array makes foreach throw; the catch below then returns the empty result.
                foreach (string cornerInfoVerName in CornerInfoNameArr)
                {

                    string cornerInfoVal = string.Empty;

                    // Window width and center produce no text here, only flags; GetWWandWLStr
                    // formats those two values separately.
                    if (cornerInfoVerName.CompareTo("WindowWidth") == 0) //窗宽信息
                    {
                        IsWWInfoShow = true;
                    }
                    else if (cornerInfoVerName.CompareTo("WindowCenter") == 0) //窗位信息
                    {
                        IsWLInfoShow = true;
                    }
                    else if (cornerInfoVerName.CompareTo("PatientID") == 0) //病人ID
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("PatientID", DcmParam, false, "\r\n"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("SeriesNumber") == 0) //序列编号
                    {
                        if (!Is3D)
                        {
                            // The ImageCount text still carries its "\r\n" separator, but
                            // int.TryParse accepts trailing white space, so "120\r\n" parses to
                            // 120. A missing or non-numeric count leaves 0 and selects the shorter
                            // form.
                            var nImageCount = 0;
                            StringBuilder sb = new StringBuilder();
                            //序列号
                            sb.Append(GetCornerParamWinShowStr("SeriesNumber", DcmParam, false, " "));
                            //图像数
                            int.TryParse(GetCornerParamWinShowStr("ImageCount", DcmParam, false, "\r\n"), out nImageCount);
                            // For series 3, image 5 of 120 this builds "3 5/120\r\n". When the
                            // count is 0, it gives "3 5\r\n".
                            if (nImageCount != 0)
                            {
                                sb.Append(GetCornerParamWinShowStr("ImageNumber", DcmParam, false, "/"));
                                sb.Append(GetCornerParamWinShowStr("ImageCount", DcmParam, false, "\r\n"));
                            }
                            else
                            {
                                sb.Append(GetCornerParamWinShowStr("ImageNumber", DcmParam, false, "\r\n"));
                            }

                            if (!string.IsNullOrWhiteSpace(sb.ToString()))
                                result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("PatientBirthDate") == 0) //出生日期
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("PatientBirthDate", DcmParam, false, "\r\n", "MM/dd/yyyy"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("Gender") == 0)
                    {
                        // Sex and age share one line joined by "/". For example, "M" and "045Y"
                        // give "M/045Y\r\n".
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("PatientSex", DcmParam, false, "/"));

                        string ageStr = GetCornerParamWinShowStr("PatientAge", DcmParam, false, "\r\n");
                        if (string.IsNullOrEmpty(ageStr))
                        {
                            // With no age, the trailing "/" left by the sex lookup is cut and a
                            // line break put in its place, giving "M\r\n". If sex is also missing
                            // the builder is empty and no line is added.
                            if (sb.Length > 0)
                                sb = new StringBuilder(sb.ToString().Substring(0, sb.ToString().Length - 1) + "\r\n");
                        }
                        else
                        {
                            sb.Append(ageStr);
                        }

                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("PatientSex") == 0) //性别
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("PatientSex", DcmParam, false, "\r\n"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("ma") == 0) //电流
                    {
                        StringBuilder sb = new StringBuilder();
                        // The label prefix comes from GetNormalWinShowStr, and no separator is
                        // appended, so the unit and line break are added below. For the six listed
                        // types, ", " and "s/r" are added even when the values are empty, so the
                        // line is still kept.
                        sb.Append(GetCornerParamWinShowStr("ma", DcmParam, true, ""));

                        // Axial-type series get the rotation time on the same line, for example
                        // "mA 200, 0.5s/r". Scout and other types get only a line break.
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            sb.Append(", ");
                            sb.Append(GetCornerParamWinShowStr("RevolutionTime", DcmParam, false, "") + "s/r");
                            sb.Append("\r\n");
                        }
                        else
                        {
                            sb.Append("\r\n");
                        }

                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();

                    }
                    else if (cornerInfoVerName.CompareTo("SliceThickness") == 0) //层厚
                    {
                        // Shown for every series type except Scout, a wider set than the six-type
                        // check used by the next items. "mm\r\n" is added with no emptiness check,
                        // so a missing value still produces a line reading just "mm".
                        if (DcmParam.ScanSeriesType != SeriesTypes.Scout.ToString() && !Is3D)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("SliceThickness", DcmParam, true, "") + "mm\r\n");
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("SliceLocation") == 0) //SliceLocation
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType) && !Is3D)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("SliceLocation", DcmParam, true, "") + "mm\r\n");
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("ScanLength") == 0) //扫描长度
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType) && !Is3D)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("ScanLength", DcmParam, true, "") + "mm\r\n");
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("TubePosition") == 0)//Tube Angle
                    {
                        // Scout-only counterpart of the tilt line. "Tube " is written even when
                        // the position is missing.
                        if (DcmParam.ScanSeriesType == SeriesTypes.Scout.ToString())
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("Tube ");
                            sb.Append(GetCornerParamWinShowStr("TubePosition", DcmParam, false, "°") + "\r\n");
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("GrantryTilt") == 0)//Tilt
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            StringBuilder sb = new StringBuilder();
                            // The "°" is the separator, so it appears only when a tilt value was
                            // found; "\r\n" is added either way.
                            sb.Append(GetCornerParamWinShowStr("GrantryTilt", DcmParam, true, "°") + "\r\n");
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("ReconstructionDiameter") == 0)
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("ReconstructionDiameter", DcmParam, true, "\r\n"));
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("SpiralPitchFactor") == 0)//螺距
                    {
                        // Pitch is shown only for Helical series, not for the other types in the
                        // six-type list.
                        if (DcmParam.ScanSeriesType == SeriesTypes.Helical.ToString())
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("SpiralPitchFactor", DcmParam, true, "\r\n"));
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("ConvolutionKernel") == 0)//卷积核
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("ConvolutionKernel", DcmParam, true, "\r\n"));
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("FilterType") == 0)//滤波类型
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("FilterType", DcmParam, true, "\r\n"));
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("Rows") == 0) //矩阵
                    {

                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("Rows", DcmParam, true, "\r\n"));
                            result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("Manufacturer") == 0) //制造商和ID
                    {
                        StringBuilder sb = new StringBuilder();
                        // Manufacturer and station name share one line, for example
                        // "Maker-Station1". The dash appears only when a manufacturer value
                        // exists.
                        sb.Append(GetCornerParamWinShowStr("Manufacturer", DcmParam, false, "-"));
                        sb.Append(GetCornerParamWinShowStr("StationName", DcmParam, false, "\r\n"));
                        result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("AcquisitionDate") == 0) //时间
                    {
                        StringBuilder sb = new StringBuilder();
                        // The date is reformatted to "MM/dd/yyyy" and then labelled, because the
                        // label is applied after formatting.
                        sb.Append(GetCornerParamWinShowStr("AcquisitionDate", DcmParam, true, "\r\n", "MM/dd/yyyy"));
                        result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("AcquisitionTime") == 0)//时间
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("AcquisitionTime", DcmParam, true, "\r\n", "HH:mm:ss"));
                        result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("PatientPosition") == 0) //体位
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("PatientPosition", DcmParam, false, " "));
                        sb.Append(GetCornerParamWinShowStr("TableDirection", DcmParam, false, "\r\n"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("StudyDescription") == 0)//Study
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("StudyDescription", DcmParam, true, "\r\n"));
                        sb.Append(GetCornerParamWinShowStr("SeriesDescription", DcmParam, false, "\r\n"));
                        sb.Append(GetCornerParamWinShowStr("AdditionalPatientHistory", DcmParam, false, "\r\n"));
                        sb.Append(GetCornerParamWinShowStr("PatientComments", DcmParam, false, "\r\n"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("OperatorsName") == 0)//Operator
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("OperatorsName", DcmParam, false, "\r\n"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("ExposureTime") == 0) //曝光时间
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("ExposureTime", DcmParam, true, ""));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "ms\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("Exposure") == 0) //曝光量
                    {
                        if (IsNotScoutSeriesTypeInCT(DcmParam.ScanSeriesType))
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(GetCornerParamWinShowStr("Exposure", DcmParam, true, "\r\n"));
                            if (!string.IsNullOrWhiteSpace(sb.ToString()))
                                result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("ScanSeriesType") == 0) //ScanSeriesType
                    {
                        if (!Is3D)
                        {
                            StringBuilder sb = new StringBuilder();
                            // When CollimationType is exactly "32i", "-32i" is attached to the
                            // series type, for example "Helical-32i". The suffix is part of the
                            // separator, so it appears only with a type value.
                            if (DcmParam.CollimationType == "32i")
                            {
                                sb.Append(GetCornerParamWinShowStr("ScanSeriesType", DcmParam, false, "-32i\r\n"));
                            }
                            else
                            {
                                sb.Append(GetCornerParamWinShowStr("ScanSeriesType", DcmParam, false, "\r\n"));
                            }


                            if (!string.IsNullOrWhiteSpace(sb.ToString()))
                                result += sb.ToString();
                        }
                    }
                    else if (cornerInfoVerName.CompareTo("InstanceNumber") == 0) //InstanceNumber
                    {
                        StringBuilder sb = new StringBuilder();
                        // The loop variable already equals "InstanceNumber". No whitespace check
                        // is made, but an empty lookup adds "" anyway.
                        sb.Append(GetCornerParamWinShowStr(cornerInfoVerName, DcmParam, false, "\r\n"));
                        result += sb.ToString();
                    }
                    else if (cornerInfoVerName.CompareTo("AccessionNumber") == 0) //AccessionNumber
                    {
                        StringBuilder sb = new StringBuilder();
                        // Here the separator is "" and the line break is added only after the
                        // check. A blank value therefore leaves no empty line; the following
                        // blocks use the same pattern.
                        sb.Append(GetCornerParamWinShowStr("AccessionNumber", DcmParam, false, ""));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("StudyDate") == 0) //StudyDate
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("StudyDate", DcmParam, false, "", "MM/dd/yyyy"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("SeriesTime") == 0) //SeriesTime
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("SeriesTime", DcmParam, false, "", "HH:mm:ss"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("PatientName") == 0) //PatientName
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("PatientName", DcmParam, false, ""));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("InstitutionName") == 0) //InstitutionName
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("InstitutionName", DcmParam, false, ""));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("ContentTime") == 0) //ContentTime
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(GetCornerParamWinShowStr("ContentTime", DcmParam, false, "", "HH:mm:ss"));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + "\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("KVP") == 0) //KVP
                    {
                        StringBuilder sb = new StringBuilder();
                        // The value is written unlabelled with a " KV" unit, for example "120 KV".
                        sb.Append(GetCornerParamWinShowStr("KVP", DcmParam, false, ""));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + " KV\r\n";
                    }
                    else if (cornerInfoVerName.CompareTo("XRayTubeCurrent") == 0) //XRayTubeCurrent
                    {
                        StringBuilder sb = new StringBuilder();
                        // Unlike KVP, the tube current is labelled through GetNormalWinShowStr
                        // before " mA" is added.
                        sb.Append(GetCornerParamWinShowStr("XRayTubeCurrent", DcmParam, true, ""));
                        if (!string.IsNullOrWhiteSpace(sb.ToString()))
                            result += sb.ToString() + " mA\r\n";
                    }
                }
                // Removes the final CRLF so the caller gets lines separated by breaks with none at
                // the end. A whitespace-only result is left untouched.
                if (!string.IsNullOrWhiteSpace(result) && result.Length > 2 && result.Substring(result.Length - 2, 2) == "\r\n")
                {
                    result = result.Substring(0, result.Length - 2);
                }

            }
            catch (Exception ex)
            {

            }

            // If any exception escapes the loop, the text gathered so far is returned as it is,
            // without the trailing-break trim.
            return result;
        }

        #endregion 角落信息

        #region 窗口参数

        /// <summary>
        /// Concatenates both values whatever the flags set by GetCornerInfo, for example "W/L: 400
        /// 40".
        /// </summary>
        public static string GetWWandWLStr(DcmParam dcmParam)
        {
            return "W/L: " + dcmParam.WindowWidth + " " + dcmParam.WindowCenter;
        }

        /// <summary>
        /// 获取窗口显示的字符串表示
        /// </summary>
        /// <param name="PropertyValue"></param>
        /// <param name="PropertyName"></param>
        /// <returns></returns>
        private static string GetSpecialWinShowStr(string PropertyValue, string PropertyName)
        {
            // Looks up the CornerConfigTempList entry whose Property equals PropertyName exactly,
            // with case counted. With no entry it returns "". Otherwise it returns the value with
            // a trailing "/", prefixed by WinName and a space when WinName is set.
            string resultStr = string.Empty;
            DcmCornerConfigTemp DcmCornerTemp = CornerConfigTempList.DcmCornerConfigTempList.Find(x => { return x.Property == PropertyName; });
            if (null != DcmCornerTemp)
            {
                string winName = DcmCornerTemp.WinName;
                if (string.IsNullOrEmpty(winName))
                {
                    resultStr = PropertyValue + "/";
                }
                else
                {
                    resultStr = winName + " " + PropertyValue + "/";
                }
            }

            return resultStr;
        }

        private static string GetNormalWinShowStr(string PropertyValue, string PropertyName)
        {
            // Starts from the bare value, so a missing config entry or an empty WinName returns
            // the value unchanged. The match counts case, unlike the reflection lookup, so "ma"
            // needs a config entry whose Property is exactly "ma".
            var resultStr = PropertyValue;
            DcmCornerConfigTemp DcmCornerTemp = CornerConfigTempList.DcmCornerConfigTempList.Find(x => { return x.Property == PropertyName; });
            if (null != DcmCornerTemp)
            {
                string winName = DcmCornerTemp.WinName;
                if (string.IsNullOrEmpty(winName))
                {
                    resultStr = PropertyValue;
                }
                else
                {
                    resultStr = winName + " " + PropertyValue;
                }
            }

            return resultStr;
        }

        #endregion 窗口参数


    }
}
