/*
 * Converts a non-negative integer to Chinese numerals digit by digit. Each non-zero digit gets a
 * place unit, and one 零 is inserted for a run of zeros that is followed by a non-zero digit.
 */
namespace DB.Base.BIZ
{
    public class BaseBiz
    {
        /// <summary>
        /// 阿拉伯數字轉中文數字，例：115 轉成 一百一十五
        /// </summary>
        public static string WNumToCNum(int number)
        {
            string[] digits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            string[] units = { "", "十", "百", "千", "萬" };
            if (number == 0) return digits[0];
            string text = number.ToString();
            string result = "";
            bool pendingZero = false;
            // Example 105: the 1 at place 2 gives 一百, the 0 sets pendingZero, and the 5 at place 0
            // adds 零五, giving 一百零五. Trailing zeros, as in 1000, set the flag but never add 零.
            for (int i = 0; i < text.Length; i++)
            {
                int digit = text[i] - '0';
                int unit = text.Length - 1 - i;
                if (digit == 0)
                {
                    pendingZero = true;
                    continue;
                }
                if (pendingZero) result += digits[0];
                pendingZero = false;
                result += digits[digit] + units[unit];
            }
            //十幾只寫「十」
            if (number >= 10 && number < 20) result = result.Substring(1);
            // Because the leading 一 was dropped above, 12 returns 十二 rather than 一十二.
            return result;
        }
    }
}
