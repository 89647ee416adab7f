/*
 * Lenient conversions from strings and objects to numbers, returning 0 instead of throwing.
 */
using System.Globalization;

namespace ToolsFun
{
    public static class StrFun
    {
        /// <summary>
        /// 字串轉整數，取開頭的整數部分，無法轉換時為 0
        /// </summary>
        public static int atoi(this string value)
        {
            if (value == null) return 0;
            value = value.Trim();
            int end = 0;
            if (end < value.Length && (value[end] == '-' || value[end] == '+')) end++;
            while (end < value.Length && char.IsDigit(value[end])) end++;
            int result;
            // Only an optional sign and the digits right after it are kept. So " 42abc" gives 42
            // and "-7.9" gives -7, while "abc" or a lone "-" gives 0. Digits beyond the int range
            // also give 0.
            return int.TryParse(value.Substring(0, end), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static int atoi(this object value)
        {
            // Objects go through ToString first, so a boxed 3.9 passed to atoi yields 3.
            return value == null ? 0 : value.ToString().atoi();
        }

        /// <summary>
        /// 字串轉浮點數，無法轉換時為 0
        /// </summary>
        public static double atof(this string value)
        {
            double result;
            // NumberStyles.Any accepts thousands separators and exponents, so "1,234.5" gives
            // 1234.5. Unlike atoi, trailing text such as "3x" makes the whole value 0.
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static double atof(this object value)
        {
            return value == null ? 0 : value.ToString().atof();
        }
    }
}
