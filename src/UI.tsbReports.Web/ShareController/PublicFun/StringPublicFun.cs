/*
 * Joins strings into lines holding a fixed number of items each.
 */
using System.Text;

namespace ShareController.PublicFun
{
    public class StringPublicFun
    {
        /// <summary>
        /// 每 count 個一行，同一行以 separator 分隔，行與行以換行分隔
        /// </summary>
        public string inPairsString(string[] values, int count, string separator)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                result.Append(values[i]);
                if (i == values.Length - 1) break;
                // With count 2 and separator ", ", the items a, b, c, d, e give "a, b\r\nc,
                // d\r\ne". Nothing follows the last item, and an empty array gives an empty
                // string.
                result.Append((i + 1) % count == 0 ? "\r\n" : separator);
            }
            return result.ToString();
        }
    }
}
