/*
 * Parses DICOM-style date and time strings into nullable DateTime values, returning null rather
 * than throwing when the input is null, empty or does not match.
 */
using System;

namespace Melvevan.WS.Renderer
{
    public static class DcmConvert
    {
        /// <summary>
        /// 转换日期字段
        /// </summary>
        /// <param name="dcmDate"></param>
        /// <returns></returns>
        public static DateTime? ToDate(string dcmDate)
        {
            if (string.IsNullOrEmpty(dcmDate)) return null;

            DateTime date = new DateTime();
            // Accepts only the exact eight-digit year, month, day form; separators or extra
            // characters make the method return null.
            bool isRight = DateTime.TryParseExact(dcmDate, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out date);
            if (isRight)
                return date;
            else
                return null;
        }
        /// <summary>
        /// 转换时间字段
        /// </summary>
        /// <param name="dcmTime"></param>
        /// <returns></returns>
        public static DateTime? ToTime(string dcmTime)
        {
            if (string.IsNullOrEmpty(dcmTime)) return null;

            DateTime date = new DateTime();
            // Hours, minutes and seconds are required, and up to six fractional digits are
            // optional. Since the format has no date part, the parsed value carries the current
            // date.
            bool isRight = DateTime.TryParseExact(dcmTime, "HHmmss.FFFFFF", null, System.Globalization.DateTimeStyles.None, out date);
            if (isRight)
                return date;
            else
                return null;

        }
    }
}
