/*
 * Reads query-string values, letting the caller choose null or an empty string for missing keys.
 * Also converts text to an integer that falls back to 1.
 */
using System.Collections.Specialized;

namespace MyLibrary
{
    /// <summary>
    /// 讀取網址查詢字串
    /// </summary>
    public class QueryString
    {
        private readonly NameValueCollection values;

        public QueryString(NameValueCollection values)
        {
            this.values = values;
        }

        /// <summary>
        /// 取得查詢字串的值；不存在時 isNullable 為 true 回傳 null，否則回傳空字串
        /// </summary>
        public string GetValue(string key, bool isNullable)
        {
            string value = values[key];
            // A present but empty value is returned unchanged. Only a missing key is turned into
            // an empty string.
            if (value == null && !isNullable) return "";
            return value;
        }
    }

    public static class QueryStringExt
    {
        /// <summary>
        /// 轉成整數，null 或非數字時回傳預設 1
        /// </summary>
        public static int GetInt(this string value)
        {
            int result;
            // Null, empty, non-numeric and out-of-range text all yield 1, so "abc" and null both
            // give 1.
            return int.TryParse(value, out result) ? result : 1;
        }
    }
}
