/*
 * Converts loosely typed database values to numbers, falling back to a default. Also translates
 * between DateTime and ROC-calendar date strings, whose year is the Gregorian year minus 1911.
 */
using System;
using System.Globalization;

namespace ShareFunc
{
    public static class DBConvert
    {
        public static T ToConvert<T>(object value, T defaultValue)
        {
            // Null and DBNull give the default. Conversion uses the invariant culture. "12.0" to
            // int fails and gives the default, and the long 3000000000 to int overflows and gives
            // the default. Exception types other than the three caught here still propagate.
            if (value == null || value == DBNull.Value) return defaultValue;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (InvalidCastException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }

        public static int ToInt(object value, int defaultValue)
        {
            return ToConvert(value, defaultValue);
        }

        public static short ToShort(object value, short defaultValue)
        {
            return ToConvert(value, defaultValue);
        }

        /// <summary>
        /// 民國日期字串(115/01/31 或 1150131)轉成日期
        /// </summary>
        public static DateTime? ToDate(string rocDate)
        {
            if (string.IsNullOrWhiteSpace(rocDate)) return null;
            string[] parts = rocDate.Trim().Split('/', '-', '.');
            // A single part of six or more characters is read as digits ending in MMDD. So 1120229
            // splits into 112, 02, 29, and 990305 into 99, 03, 05.
            if (parts.Length == 1 && parts[0].Length >= 6)
            {
                string text = parts[0];
                parts = new[] { text.Substring(0, text.Length - 4), text.Substring(text.Length - 4, 2), text.Substring(text.Length - 2) };
            }
            int year, month, day;
            if (parts.Length != 3 || !int.TryParse(parts[0], out year) || !int.TryParse(parts[1], out month) || !int.TryParse(parts[2], out day)) return null;
            // The day is checked against the real month length in year + 1911. So 112/02/29
            // (Gregorian 2023, with a 28-day February) returns null instead of building an invalid
            // date.
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year + 1911, month)) return null;
            return new DateTime(year + 1911, month, day);
        }

        /// <summary>
        /// 日期轉成西元日期字串 yyyy/MM/dd
        /// </summary>
        public static string ToADDate(DateTime? date)
        {
            // Null gives an empty string. The invariant culture keeps the slashes as written.
            return date.HasValue ? date.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) : "";
        }

        /// <summary>
        /// 日期轉成民國日期字串，格式中的 yyyy 代表民國年
        /// </summary>
        public static string ToRocDate(DateTime date, string format)
        {
            string rocYear = (date.Year - 1911).ToString();
            // The ROC year is wrapped in quotes so DateTime formatting writes it literally. With
            // the format "yyyy/MM/dd", a date in Gregorian 2023 gives "112/...".
            return date.ToString(format.Replace("yyyy", "'" + rocYear + "'"), CultureInfo.InvariantCulture);
        }
    }
}
