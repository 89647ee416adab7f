/*
 * Exports a quarterly subsidy listing for the default year to Excel. Page_Load fills the season
 * list and the audit filter on first load. btnExport_Click turns the season into a three-month
 * range and queries tsbReport05 with the audit choice. Export_Report_Data lays out a header row
 * per recipient category, followed by its detail rows, with category subtotals on the headers and
 * a closing total row. A season caption goes into the first row; an empty result still produces a
 * file with a single caption row.
 */
using ExcelHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ShareFunc;
using Core.BaseForm;
using System.Web.Configuration;
using DB.tsbReports.DAT;
using ToolsFun;


namespace UI.tsbReports.Web.FrmtsbReport05
{
    public partial class Default : basePage 
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ddlSeasonType.Items.Clear();
                BindDataFunc.BindSeasonDDL(ddlSeasonType);

                    // Starts with the blank entry selected, so an empty audit value reaches the
                    // query unless the user picks one.
                    SetTsbIsAudit("");
            }
              
        }

        /// <summary>
        /// 是否審核下拉選單：空白、是(1)、否(0)，並選取 value
        /// </summary>
        private void SetTsbIsAudit(string value)
        {
            ddltsbIsAudit.Items.Clear();
            ddltsbIsAudit.Items.Add(new ListItem(".....", ""));
            ddltsbIsAudit.Items.Add(new ListItem("是", "1"));
            ddltsbIsAudit.Items.Add(new ListItem("否", "0"));
            // value must be "", "1" or "0"; ASP.NET throws an ArgumentOutOfRangeException when
            // SelectedValue matches no item.
            ddltsbIsAudit.SelectedValue = value;
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // A non-numeric season value converts to 0.
            int season = DBConvert.ToInt(ddlSeasonType.SelectedItem.Value, 0);
            string AuditType = ddltsbIsAudit.SelectedValue;
            int startM = 0;
            int endM = 0;
            int defstartM = 1;
            int defM = 3;
            // Season s starts at month 1 + (s - 1) * 3 and spans three months, e.g. season 3 gives
            // 7 to 9. Case 1 yields the same 1 the formula would, and season 0 gives -2 to 0.
            switch (season)
            {
                case 1:
                    startM = defstartM;
                    break;
                default:
                    startM = defstartM + (season - 1) * defM;
                    break;
            }
            endM = startM + 2;

            tsbReport05 db = new tsbReport05();
            // DefYear and the audit value "", "1" or "0" are passed to the query unchanged.
            DataTable dt = db.SelectData(DefYear, startM, endM,AuditType);


            DataTable Final_dt = new DataTable();

            string strRptFlag = "tsbReport05";
            DataColumn ColumnSeason = new DataColumn();
            ColumnSeason.ColumnName = "季別";
            if (dt.Rows.Count > 0)
            {

                Final_dt = Export_Report_Data(dt);
                Final_dt.Columns.Add(ColumnSeason);
                // Row 0 here is the first category header, because this report appends its total
                // row at the end. For example, DefYear 110 and season 2 give 中華民國110年第2季.
                Final_dt.Rows[0]["季別"] = "中華民國" + DefYear.ToString() + "年第" + season.ToString() + "季";
            }
            else
            {
                // With no rows, the table has only the 季別 column and one row, so the file still
                // carries the caption.
                Final_dt.Columns.Add(ColumnSeason);
                DataRow noneDr = Final_dt.NewRow();
                Final_dt.Rows.Add(noneDr);
                Final_dt.Rows[0]["季別"] = "中華民國" + DefYear.ToString() + "年第" + season.ToString() + "季";
            }

            // Echoes the posted hdfDownloadToken value back as a cookie of the same name before
            // the file is sent.
            Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
            ShowExcelObj.ShowExcel(Final_dt, strRptFlag + ".xls");

        }

        /// <summary>
        /// 資料處理 (匯出用)
        /// </summary>
        /// <param name="Data">原始資料</param>
        /// <returns></returns>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable Result = new DataTable();
            List<string> Column_Name = new List<string> { "編號", "受補助單位", "補助日期", "本季金額", "核准日期",  "累計金額", "補助事項或支出用途" , "列支科目名稱","傳票號碼","縣市別"
            };

            //欄位初始化
            for (int i = 0; i <= Column_Name.Count - 1; i++)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = Column_Name[i];
                Result.Columns.Add(newColumn);
            }

            // Accumulator positions: 0 本季金額 and 1 累計金額, in the order new_data is filled.
            List<string> money_list = new List<string>();
            money_list.Add("本季金額");
            money_list.Add("累計金額");

            ReportFun fun = new ReportFun();
            //---宣告---
            string chk_name = "";
            List<double> group_money = fun.Init_Data(money_list);
            List<double> grand_total = fun.Init_Data(money_list);
            // Header and detail rows are both added here and row_index is incremented for each, so
            // it keeps matching Result's last row position and the group_sum keys are header
            // positions.
            int row_index = -1;
            int group_index = 0;
            Dictionary<int, List<double>> group_sum = new Dictionary<int, List<double>>();
            //-----

            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {

                // A new category starts whenever 受補助單位類別 changes, so rows of one category must be
                // adjacent.
                if (chk_name == "" || chk_name != Data.Rows[i]["受補助單位類別"].ToString())
                {
                    DataRow groupRow = Result.NewRow();
                    chk_name = Data.Rows[i]["受補助單位類別"].ToString();
                    // For example, code "3" and category X give "三、X"; codes A1 and B1 become
                    // letters.
                    groupRow["受補助單位"] = GetChineseNumber(Data.Rows[i]["受補助單位類別代碼"].ToString()) + "、" + Data.Rows[i]["受補助單位類別"].ToString();
                    Result.Rows.Add(groupRow);

                    row_index++;
                    // Records the new header with a provisional value and closes the previous
                    // category. For example, categories A, A, B give row 0 header A, rows 1 and 2
                    // details, row 3 header B, row 4 detail, with keys 0 and 3.
                    group_sum.Add(row_index, group_money);

                    if (group_sum.ContainsKey(group_index))
                    {
                        group_sum[group_index] = fun.Update_Data(group_money);
                    }

                    group_index = row_index;
                    group_money = fun.Reset_Data(group_money);

                }

                DataRow dr = Result.NewRow();
                // 編號 runs across the whole input as i + 1 and does not restart per category.
                dr["編號"] = (i + 1).ToString();
                dr["受補助單位"] = Data.Rows[i]["受補助單位"].ToString();
                dr["補助日期"] = Convert_Date(Data.Rows[i]["補助日期"].ToString());
                dr["本季金額"] = Data.Rows[i]["本季金額"].ToString();
                dr["核准日期"] = Convert_Date(Data.Rows[i]["核准日期"].ToString());
                dr["累計金額"] = Data.Rows[i]["累計金額"].ToString();
                dr["補助事項或支出用途"] = Data.Rows[i]["補助事項或支出用途"].ToString();
                dr["列支科目名稱"] = Data.Rows[i]["列支科目名稱"].ToString();
                dr["傳票號碼"] = Data.Rows[i]["傳票號碼"].ToString();
                dr["縣市別"] = Data.Rows[i]["縣市別"].ToString();
                row_index++;
                Result.Rows.Add(dr);

                List<string> new_data = new List<string>();
                new_data.Add(Data.Rows[i]["本季金額"].ToString());
                new_data.Add(Data.Rows[i]["累計金額"].ToString());

                group_money = fun.Sum_Data(group_money, new_data);

                //總計
                grand_total = fun.Sum_Data(grand_total, new_data);

            }

            // The last category is settled here. With no input this is skipped and only the total
            // row results.
            if (group_sum.Keys.Count > 0)
            {
                group_sum[group_index] = group_money;
            }

            Result = Update_AllData(Result, group_sum);

            //合計
            DataRow SumRow = Result.NewRow();
            SumRow["受補助單位"] = "合計";
            SumRow["本季金額"] = grand_total[0];
            SumRow["累計金額"] = grand_total[1];
            // Appended last, so it does not shift the header positions Update_AllData wrote to.
            Result.Rows.Add(SumRow);

            return Result;
        }

        /// <summary>
        /// Subtracts 1911 from the year before the first slash and joins the month and day parts as
        /// they are, e.g. "2021/03/05" becomes "1100305". Empty input gives an empty string; input
        /// with fewer than two slashes throws an IndexOutOfRangeException.
        /// </summary>
        private string Convert_Date(string db_date)
        {
            string Result = "";
            if (!string.IsNullOrEmpty(db_date))
            {
                string[] date = db_date.Split(new char[] { '/' });
                Result = (StrFun.atoi(date[0])-1911).ToString() +date[1] + date[2];
            }
            else
            {
                Result = "";
            }

            return Result;
        }

        /// <summary>
        /// 塞入總計資料到dt
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private DataTable Update_AllData(DataTable dt, Dictionary<int, List<double>> Data)
        {
            foreach (var item in Data)
            {
                // Header rows receive the category sums, while detail rows keep their source
                // values.
                dt.Rows[item.Key]["本季金額"] = item.Value[0];
                dt.Rows[item.Key]["累計金額"] =  item.Value[1];
            }

            return dt;
        }

        /// <summary>
        /// A1 and B1 map to A and B. Any other code is parsed as a digit and used as an index into
        /// chineseNum, so unparsable input yields 零 and a value outside 0 to 9 throws an
        /// IndexOutOfRangeException.
        /// </summary>
        private string GetChineseNumber(string number)
        {
            string number_result = "";

            string[] chineseNum = new string[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
            switch (number)
            {
                case "A1":
                    number_result = "A";
                    break;
                case "B1":
                    number_result = "B";
                    break;
                default:
                    number_result = chineseNum[DBConvert.ToInt(number, 0)];
                    break;
            }

            return number_result;
        }
    }
}
