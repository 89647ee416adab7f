/*
 * Converts ROC-calendar date strings to Gregorian yyyy/MM/dd text through DBConvert.ToDate.
 */
using System;

namespace ToolsFun
{
    public static class WebDateFun
    {
        public enum DateType
        {
            /// <summary>西元年 yyyy/MM/dd</summary>
            Common = 0
        }

        /// <summary>
        /// 民國日期字串(115/01/31 或 1150131)轉成西元日期字串，無法轉換時回傳空字串
        /// </summary>
        public static string StrToDate(string rocDate, DateType type)
        {
            DateTime? date = ShareFunc.DBConvert.ToDate(rocDate);
            // This formatting uses the current culture, so each slash becomes that culture's date
            // separator. DBConvert.ToADDate uses the invariant culture instead.
            return date.HasValue ? date.Value.ToString("yyyy/MM/dd") : "";
        }
    }
}
