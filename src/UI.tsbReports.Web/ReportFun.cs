/*
 * Helpers for lists of double amounts: zero-filled lists, copies and element-wise sums, each
 * returned as a new list that leaves its inputs unchanged.
 */
using System.Collections.Generic;
using DB.tsbReports.DAT;
using MyLibrary;
using ToolsFun;
namespace UI.tsbReports.Web
{
    public class ReportFun
    {

        #region 初始化資料

        /// <summary>
        /// Only the count of col matters; three names give [0, 0, 0].
        /// </summary>
        public List<double> Init_Data(List<string> col)
        {
            List<double> Data = new List<double>();
            for (int i = 0; i <= col.Count - 1; i++)
            {
                Data.Add(0);
            }
            return Data;
        }

        #endregion

        #region 更新金額

        /// <summary>
        /// Returns a new list with the same values in the same order.
        /// </summary>
        public List<double> Update_Data(List<double> Data)
        {
            List<double> Update_Data = new List<double>();
            for (int i = 0; i <= Data.Count - 1; i++)
            {
                Update_Data.Add(0);
                Update_Data[i] = Data[i];
            }
            return Update_Data;
        }

        #endregion

        #region 重置資料

        public List<double> Reset_Data(List<double> Data)
        {
            List<double> Reset_Data = new List<double>();

            for (int i = 0; i <= Data.Count - 1; i++)
            {
                Reset_Data.Add(0);
            }
            return Reset_Data;
        }

        #endregion

        #region 加總金額

        /// <summary>
        /// Origin is copied, then each string in Data, parsed by StrFun.atof, is added at the same
        /// index. Data must not be longer than Origin or the index throws, and a shorter Data
        /// leaves the remaining totals as they were.
        /// </summary>
        public List<double> Sum_Data(List<double> Origin, List<string> Data)
        {
            List<double> Sum_Data = new List<double>();
            Sum_Data.AddRange(Origin);
            for (int i = 0; i <= Data.Count - 1; i++)
            {
                Sum_Data[i] += StrFun.atof(Data[i]);
            }
            return Sum_Data;
        }

        #endregion
    }
}
