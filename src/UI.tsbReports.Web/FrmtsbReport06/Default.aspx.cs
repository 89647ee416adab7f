/*
 * Exports a quarterly grant listing for the default year to Excel. btnExport_Click maps the chosen
 * season to a three-month range and queries tsbReport06 with the page's SearchValue.
 * Export_Report_Data arranges the rows under one header per work-plan item, showing that item's
 * GBA value, budget and money subtotals, with a grand-total row inserted at the top. The season
 * caption goes into row 0, which is that total row. With no data the file holds only the caption
 * row.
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

namespace UI.tsbReports.Web.FrmtsbReport06
{
    public partial class Default : basePage 
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ddlSeasonType.Items.Clear();

                // Filled only on first load, so the selection posted back with the export click is
                // kept.
                BindDataFunc.BindSeasonDDL(ddlSeasonType);

            }
              
        }
        /// <summary>
        /// 匯出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // A non-numeric season value converts to 0.
            int season = DBConvert.ToInt(ddlSeasonType.SelectedItem.Value, 0);
            int startM = 0;
            int endM = 0;
            int defstartM = 1;
            int defM = 3;
            // Season s covers months 1 + (s - 1) * 3 through two months later, e.g. season 4 gives
            // 10 to 12.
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

            
                // SearchValue comes from the base page; nothing in this class assigns it.
                DataTable Report_Data = GetReport_Data(DefYear, startM, endM);

                string strRptFlag = "tsbReport06";
                DataTable Final_dt = new DataTable();

                DataColumn ColumnSeason = new DataColumn();
                ColumnSeason.ColumnName = "季別";

                if (Report_Data.Rows.Count > 0)
                {
                    Final_dt = Export_Report_Data(Report_Data);
                    Final_dt.Columns.Add(ColumnSeason);
                    // Row 0 is the grand-total row inserted at the top by Export_Report_Data, so
                    // the caption sits on it. For example, DefYear 110 and season 1 give
                    // 民國110年度第1季.
                    Final_dt.Rows[0]["季別"] = "民國" + DefYear.ToString() + "年度第" + season.ToString() + "季";
                    Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                }
                else
                {
                    // With no data, the table has only the 季別 column and one row carrying the
                    // caption.
                    Final_dt.Columns.Add(ColumnSeason);
                    DataRow NoDataRow = Final_dt.NewRow();
                    Final_dt.Rows.Add(NoDataRow);
                    Final_dt.Rows[0]["季別"] = "民國" + DefYear.ToString() + "年度第" + season.ToString() + "季";
                }
                // Runs for both branches: sends the download-token cookie, then the table as
                // tsbReport06.xls.
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                ShowExcelObj.ShowExcel(Final_dt, strRptFlag + ".xls");
        }

        /// <summary>
        /// 依檔名匯出excel
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="strRptFlag"></param>
        /// <param name="GovernmentNO"></param>
        /// <param name="year"></param>
        /// <param name="season"></param>
        private void Export_Excel_Custom_FileName(DataTable Data, string strRptFlag, string GovernmentNO, string year, string season)
        {
            ExcelRpt aExcel = new ExcelRpt();
            string ExcelFilePath = WebConfigurationManager.AppSettings["ExcelRptPath"];
            string OutPutFilePath = WebConfigurationManager.AppSettings["OutputRptPath"];
            aExcel.OpenExcel(Server.MapPath(ExcelFilePath) + "\\" + strRptFlag + ".xls");

            aExcel.OutputFilePath = Server.MapPath(OutPutFilePath);
            aExcel.OutputFileName = "da" + GovernmentNO + year + season;
            aExcel.DataTableToExcel(Data, 1);
            
            aExcel.IsDownloadFile = true;
            aExcel.DeleteWorkSheet("ReportFooter");

            try
            {
                aExcel.DeleteWorkSheet("參數設定");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            string fileNamefullPath = aExcel.OutputFilePath + aExcel.OutputFileName + "-06" + timeStamp + ".xls";

            aExcel.OutputFilePath = fileNamefullPath;
            aExcel.SaveAsFile(fileNamefullPath, "XLS");
            aExcel = null;
        }

        /// <summary>
        /// 取得報表資料 (需要sql)
        /// </summary>
        /// <param name="tsbYear"></param>
        /// <param name="startMonth"></param>
        /// <param name="endMonth"></param>
        /// <returns></returns>
        private DataTable GetReport_Data(int tsbYear, int startMonth, int endMonth)
        {
            // Runs the tsbReport06 query for the year and month range with the current
            // SearchValue.
            tsbReport06 rpt06 = new tsbReport06();
            return rpt06.SelectData(SearchValue, tsbYear, startMonth, endMonth);
        }

        /// <summary>
        /// 資料處理 (匯出用)
        /// </summary>
        /// <param name="Data">原始資料</param>
        /// <returns></returns>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable Result = new DataTable();
            // The 13 output columns. 工作計畫項目名稱, GBA值 and 預算數 are filled on header rows, and the
            // money columns on detail rows.
            List<string> Column_Name = new List<string> { "工作計畫項目名稱", "GBA值", "預算數", "補助事項或用途",   "補助對象",
                "本機關補助金額", "他機關補助金額", "團體自付金額", "合計", "本季",  "截至本季累計撥款金額","分攤補助機關名稱","傳票號碼"
            };

            //欄位初始化
            for (int i = 0; i <= Column_Name.Count - 1; i++)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = Column_Name[i];
                Result.Columns.Add(newColumn);
            }

            // Positions 0 to 5 of the accumulators are these money columns, in the same order
            // new_data is filled.
            List<string> money_list = new List<string>();
            money_list.Add("本機關補助金額");
            money_list.Add("他機關補助金額");
            money_list.Add("團體自付金額");
            money_list.Add("合計");
            money_list.Add("本季");
            money_list.Add("截至本季累計撥款金額");

            // grand_total has two extra positions, 6 for GBA值 and 7 for 預算數, which the per-item
            // accumulator lacks.
            List<string> all_money_list = new List<string>();
            all_money_list.AddRange(money_list);
            all_money_list.Add("GBA值");
            all_money_list.Add("預算數");


            ReportFun fun = new ReportFun();
            //---宣告---
            string chk_name = "";
            List<double> group_money = fun.Init_Data(money_list);
            List<double> grand_total = fun.Init_Data(all_money_list);
            // row_index counts header and detail rows alike, so group_sum keys are header
            // positions as they stand before the total row is inserted.
            int row_index = -1;
            int group_index = 0;
            Dictionary<int, List<double>> group_sum = new Dictionary<int, List<double>>();
            //-----

            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {

                // A new header starts whenever 工作計畫項目名稱 changes, so rows of one item must be
                // adjacent. GBA值 and 預算數 are taken from the item's first source row only.
                if (chk_name == "" || chk_name != Data.Rows[i]["工作計畫項目名稱"].ToString())
                {
                    DataRow groupRow = Result.NewRow();
                    chk_name = Data.Rows[i]["工作計畫項目名稱"].ToString();
                    groupRow["工作計畫項目名稱"] = Data.Rows[i]["工作計畫項目名稱"].ToString();
                    groupRow["GBA值"] = Data.Rows[i]["GBA值"].ToString();
                    groupRow["預算數"] = Data.Rows[i]["預算數"].ToString();
                    Result.Rows.Add(groupRow);

                    row_index++;
                    // Records the new header with a provisional value and closes the previous
                    // item. For example, items A, A, B give header A at 0, details at 1 and 2,
                    // header B at 3, so keys 0 and 3 end up with A's and B's sums.
                    group_sum.Add(row_index, group_money);

                    if (group_sum.ContainsKey(group_index))
                    {
                        group_sum[group_index] = fun.Update_Data(group_money);
                    }

                    group_index = row_index;
                    group_money = fun.Reset_Data(group_money);

                    //計畫項目總計
                    grand_total[6] += StrFun.atof(Data.Rows[i]["GBA值"].ToString());
                    // GBA值 and 預算數 enter the grand total once per item header, not once per detail
                    // row.
                    grand_total[7] += StrFun.atof(Data.Rows[i]["預算數"].ToString());
                }



                DataRow dr = Result.NewRow();
                // Detail rows leave the item name blank; only the header names the item.
                dr["工作計畫項目名稱"] = "";
                dr["補助事項或用途"] = Data.Rows[i]["補助事項或用途"].ToString();
                dr["補助對象"] = Data.Rows[i]["補助對象"].ToString();
                dr["本機關補助金額"] = Data.Rows[i]["本機關補助金額"].ToString();
                dr["他機關補助金額"] = Data.Rows[i]["他機關補助金額"].ToString();
                dr["團體自付金額"] = Data.Rows[i]["團體自付金額"].ToString();
                dr["合計"] = Data.Rows[i]["合計"].ToString();
                dr["本季"] = Data.Rows[i]["本季"].ToString();
                dr["截至本季累計撥款金額"] = Data.Rows[i]["截至本季累計撥款金額"].ToString();
                dr["分攤補助機關名稱"] = Data.Rows[i]["分攤補助機關名稱"].ToString();
                dr["傳票號碼"] = Data.Rows[i]["傳票號碼"].ToString();
                row_index++;
                Result.Rows.Add(dr);

                List<string> new_data = new List<string>();
                new_data.Add(Data.Rows[i]["本機關補助金額"].ToString());
                new_data.Add(Data.Rows[i]["他機關補助金額"].ToString());
                new_data.Add(Data.Rows[i]["團體自付金額"].ToString());
                new_data.Add(Data.Rows[i]["合計"].ToString());
                new_data.Add(Data.Rows[i]["本季"].ToString());
                new_data.Add(Data.Rows[i]["截至本季累計撥款金額"].ToString());

                // new_data lines up with positions 0 to 5 of both the item accumulator and
                // grand_total.
                group_money = fun.Sum_Data(group_money, new_data);

                //計畫項目總計
                grand_total = fun.Sum_Data(grand_total, new_data);

            }

            // The last item is settled here. With no input this is skipped and only the total row
            // results.
            if (group_sum.Keys.Count > 0)
            {
                group_sum[group_index] = group_money;
            }

            // Must run before the InsertAt below, because group_sum keys are row positions that
            // inserting at 0 would shift by one.
            Result = Update_AllData(Result, group_sum);

            //合計
            DataRow SumRow = Result.NewRow();
            SumRow["工作計畫項目名稱"] = "國民健康署總計";
            SumRow["本機關補助金額"] = grand_total[0];
            SumRow["他機關補助金額"] = grand_total[1];
            SumRow["團體自付金額"] = grand_total[2];
            SumRow["合計"] = grand_total[3];
            SumRow["本季"] = grand_total[4];
            SumRow["截至本季累計撥款金額"] = grand_total[5];
            SumRow["GBA值"] = grand_total[6];
            SumRow["預算數"] = grand_total[7];

            // Inserted first, so btnExport_Click writes the season caption into this row.
            Result.Rows.InsertAt(SumRow, 0);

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
                // Only header positions are keys, so each header shows its item's sums while
                // detail rows keep their own values.
                dt.Rows[item.Key]["本機關補助金額"] = item.Value[0];
                dt.Rows[item.Key]["他機關補助金額"] = item.Value[1];
                dt.Rows[item.Key]["團體自付金額"] = item.Value[2];
                dt.Rows[item.Key]["合計"] = item.Value[3];
                dt.Rows[item.Key]["本季"] = item.Value[4];
                dt.Rows[item.Key]["截至本季累計撥款金額"] = item.Value[5];
            }

            return dt;
        }


    }
}
