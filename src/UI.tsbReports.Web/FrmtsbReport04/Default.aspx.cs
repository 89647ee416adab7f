/*
 * Builds the county-level monthly report page and exports it to Excel. Page_Load sets up paging
 * from the query string. Page_PreRender rebuilds the 1–12 month list, keeps the shared SearchValue
 * dictionary in step with the search panel, and forces the session year into it. btnExport_Click
 * queries January through the chosen month. Export_Report_Data folds the rows into one row per
 * plan, with per-city columns and a leading total row. Export_Excel_Custom_FileName writes that
 * table and a remark table into a template workbook and saves it for download.
 */
using ExcelHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ToolsFun;
using ShareFunc;
using DB.tsbReports.DAT;
using Core.BaseForm;
using System.Web.Configuration;
using UI.tsbReports.Web.ViewModels.FrmtsbReport;
using MyLibrary;


namespace UI.tsbReports.Web.FrmtsbReport04
{
    /// <summary>
    /// 依統合業務計畫表填報要點-縣市分表(不含總表)
    /// </summary>
    /// <remarks>
    /// DataAccessLayer：DB.tsbReports.DAT.tsbReport04
    /// </remarks>
    public partial class Default : basePage 
    {

        /// <summary>
        /// 本頁面參數
        /// </summary>
        public UI.tsbReports.Web.ViewModels.FrmtsbReport.DefaultPageSettingViewModel PageSetting { get; set; }

        #region eventhandler
        /// <summary>
        /// Runs after control events such as btnExport_Click, so the click handler reads the month
        /// list before this handler rebuilds it.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Rebuilds the month list on every request, postbacks included. BindControlsData
            // clears the items first, so the extra call from Page_Load on first load leaves no
            // duplicates.
            this.BindControlsData();
            // On a postback, or when the URL carries a selectedIndex parameter, the panel is
            // refilled from SearchValue; otherwise SearchValue is rebuilt from the panel. Both
            // sides of the single | are always evaluated.
            if (IsPostBack | Request.Url.Query.IndexOf("selectedIndex") > -1)
            {
                BindSearchData();
            }
            else
            {
                SearchValue = GetSearchData();
            }

            //重新查詢
            this.ReLoad(false);
            //分頁
            this.BindPagination();

        }

        /// <summary>
        /// Copies SearchValue into the controls of pnlSearch.
        /// </summary>
        private void BindSearchData()
        {
            this.pnlSearch.SetControlsValue(this.SearchValue);
        }

        /// <summary>
        /// 進入網頁的Handler
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
         

            // PageSetting is looked up by the name of this page's base type. Its PageSize feeds
            // the paging bar below, so a null lookup result fails on the next statement.
            if (PageSetting == null) 
                PageSetting = WebPage.GetPageSettingsByModel<DefaultPageSettingViewModel>(this.GetType().BaseType.Name);
           
               
            
            // Paging state comes from the pageIndex and selectedIndex query-string values
            // converted with GetInt. ItemsCount starts at 0 and is not changed in this class.
            base.PageBar = new Core.Model.PageBar
            {
                PageSize = this.PageSetting.PageSize,
                PageIndex = this.QueryString.GetValue("pageIndex", true).GetInt(),
                ItemsCount = 0,
                SelectedIndex = this.QueryString.GetValue("selectedIndex", true).GetInt()
            };
          

            if (!IsPostBack)
            {
                BindControlsData();
            }

           
        }

        /// <summary>
        /// 重新載入
        /// </summary>
        /// <param name="isResetIndex">是否重設第一筆的Index</param>
        public void  ReLoad(bool isResetIndex = false)
        {
            // Forces the year filter to the session year, replacing any value read from the panel
            // or adding the key. Session["default_Year"] must be set, or ToString throws a
            // NullReferenceException.
            if (base.SearchValue.ContainsKey("tsbYear"))
            {
                base.SearchValue["tsbYear"] = Session["default_Year"].ToString();
            }
            else base.SearchValue.Add("tsbYear", Session["default_Year"].ToString());
        }

        /// <summary>
        /// 分頁
        /// </summary>
        private void BindPagination()
        {
        }

        /// <summary>
        /// 取得搜尋資料
        /// </summary>
        /// <returns>搜尋資料</returns>
        public Dictionary<string, string> GetSearchData()
        {
            // Returns a new dictionary each call, so callers replace SearchValue rather than merge
            // into it.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            pnlSearch.GetControlsValue(dic);
            return dic;
        }

        private void BindControlsData()
        {
            ddlMonthType.Items.Clear();
            // Text and value are both the plain month number, e.g. 3 gives "3". btnExport_Click
            // reads the value as the end month and pads it only for the file name.
            for (int i = 1; i <= 12; i++)
            {
                ListItem thisDropDownListItem = new ListItem(i.ToString(), i.ToString());
                ddlMonthType.Items.Add(thisDropDownListItem);
            }
        }

        #endregion eventhandler

        #region Export

        protected void btnExport_Click(object sender, EventArgs e)
        {
            // The year comes from the session, not from the search panel, the same source ReLoad
            // writes into SearchValue.
            int Year = ToolsFun.StrFun.atoi(Session["default_Year"].ToString());
            int endM = ToolsFun.StrFun.atoi(ddlMonthType.SelectedItem.Value);

            // SearchValue is refreshed from the panel here because Page_PreRender, which also
            // updates it, runs only after this handler.
            SearchValue = GetSearchData();
            // The start month is fixed at 1, so the figures are cumulative from January to the
            // chosen month, e.g. choosing 5 covers months 1 through 5.
            DataTable Report_Data = GetReport_Data(Year, 1, endM);

            if (Report_Data.Rows.Count > 0)
            {
            string strRptFlag = "tsbReport04";
                DataTable Final_dt1 = Export_Report_Data(Report_Data);
                DataColumn Column_Time = new DataColumn();
                Column_Time.ColumnName = "時間";
                Final_dt1.Columns.Add(Column_Time);
                // Row 0 is the total row that Export_Report_Data inserts at the top, so the
                // timestamp lands there. The pattern uses a 12-hour clock with a culture-dependent
                // AM/PM designator.
                Final_dt1.Rows[0]["時間"] = DateTime.Now.ToString("yyyy/MM/dd tt hh:mm:ss");

                // The remark table has one column and one empty row; it is written into sheet 2 of
                // the workbook.
                DataTable Final_dt2 = GetRemark();

                SortedList multipleSheetTables = new SortedList();
                multipleSheetTables.Add("DT1", Final_dt1);
                multipleSheetTables.Add("DT2", Final_dt2);

                // Echoes the posted hdfDownloadToken hidden-field value back to the browser as a
                // cookie of the same name before the file is produced.
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                // 57005 becomes the GovernmentNO part of the output file name, and the month is
                // zero-padded to two digits, e.g. 3 becomes "03".
                Export_Excel_Custom_FileName(Final_dt1, Final_dt2, strRptFlag, "57005", Year.ToString(), endM.ToString().PadLeft(2, '0'));
            }
            else
            {
                // When the query returns no rows, nothing is exported; only a script alert is
                // issued.
                JavaScriptExt.Alert("無資料可匯出。");
            }

             
        }

        /// <summary>
        /// 依檔名匯出excel
        /// </summary>
        /// <param name="Data1"></param>
        /// <param name="Data2"></param>
        /// <param name="strRptFlag"></param>
        /// <param name="GovernmentNO"></param>
        /// <param name="year"></param>
        /// <param name="month">匯出月份</param>
        private void Export_Excel_Custom_FileName(DataTable Data1,DataTable Data2, string strRptFlag, string GovernmentNO, string year, string month)
        {
            ExcelRpt aExcel = new ExcelRpt();
            string ExcelFilePath = WebConfigurationManager.AppSettings["ExcelRptPath"];
            string OutPutFilePath = WebConfigurationManager.AppSettings["OutputRptPath"];
            // Opens the template named after strRptFlag, e.g. tsbReport04.xls, from the folder
            // configured as ExcelRptPath. The data is written into this template.
            aExcel.OpenExcel(Server.MapPath(ExcelFilePath) + "\\" + strRptFlag + ".xls");

            aExcel.OutputFilePath = Server.MapPath(OutPutFilePath);
            // The base name joins "da", GovernmentNO, year and month without separators, e.g.
            // "da57005" followed by the year and "03".
            aExcel.OutputFileName = "da" + GovernmentNO + year + month;
            aExcel.DataTableToExcel(Data1,1);

            // intMultipleSheets is set before Data2 is written to sheet 2. Sheet 2 is then copied
            // into sheet 1 and deleted, so the remark ends up on the report sheet.
            aExcel.intMultipleSheets = 2;
            aExcel.DataTableToExcel(Data2, 2);
            aExcel.CopyWorkSheetData(2, 1, false, false);
            aExcel.DeleteWorkSheet(2);
            //匯出時下載
            aExcel.IsDownloadFile = true;


            // Removes the template's helper sheets so they do not appear in the saved file.
            aExcel.DeleteWorkSheet("ReportFooter");

            try
            {
                aExcel.DeleteWorkSheet("參數設定-1");
            }
            catch (Exception ex)
            {
                throw ex;
            }


            try
            {
                aExcel.DeleteWorkSheet("參數設定-2");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Seven fractional-second digits keep names distinct for exports made within the same
            // second.
            string timeStamp = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            string fileNamefullPath = aExcel.OutputFilePath + aExcel.OutputFileName + "-04" + timeStamp + ".xls";

            // OutputFilePath is replaced with the full path (folder, base name, "-04", timestamp,
            // ".xls") before SaveAsFile writes the file.
            aExcel.OutputFilePath = fileNamefullPath;
            aExcel.SaveAsFile(fileNamefullPath, "XLS");
            aExcel = null;
        }
        #endregion Export

        /// <summary>
        /// 取得報表資料 (需要sql)
        /// </summary>
        /// <param name="tsbYear"></param>
        /// <param name="startMonth"></param>
        /// <param name="endMonth"></param>
        /// <returns></returns>
        private DataTable GetReport_Data(int tsbYear, int startMonth, int endMonth)
        {
            tsbReport04 rpt04 = new tsbReport04();
            // SearchValue is passed with the year and month range, so callers refresh it first, as
            // btnExport_Click does.
            return rpt04.SelectData(SearchValue, tsbYear, startMonth,endMonth);
        }


        /// <summary>
        /// 取得備註資料
        /// </summary>
        /// <returns></returns>
        private DataTable GetRemark()
        {
            DataTable Result = new  DataTable();
            DataColumn remarkColumn = new DataColumn();
            remarkColumn.ColumnName = "備註";
            Result.Columns.Add(remarkColumn);

            DataRow RemarkRow = Result.NewRow();
            RemarkRow["備註"] = "";
            Result.Rows.Add(RemarkRow);

            return Result;
        }

        /// <summary>
        /// 資料處理 (匯出用)
        /// </summary>
        /// <param name="Data">原始資料</param>
        /// <returns></returns>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable Result = new DataTable();
            // The first 16 names are fixed columns. Indices 11 to 13 (預算數, 累計執行數, 受補助機關累計執行數) are
            // reused below as per-city suffixes.
            List<string> Column_Name = new List<string> { "機關名稱", "計畫名稱編碼", "計畫項目", "子計畫名稱",
                "經資門總計", "經常門小計","經常門", "經常門調整", "資本門小計", "資本門", "資本門調整","預算數", "累計執行數", "受補助機關累計執行數", "15縣市未分配數", "5直轄市未分配數" };
            // Each of the 22 city names gets three columns, e.g. 宜蘭縣預算數, giving 16 + 66 = 82
            // columns. Indices 11 to 13 still point at the fixed names because new names are
            // appended after them.
            foreach (string city in Get_CityName())
            {
                for (int i = 11; i <= 13; i++)
                {
                    Column_Name.Add(city + Column_Name[i]);
                }
            }
            //欄位初始化
            for (int i = 0; i <= Column_Name.Count - 1; i++)
            {
                DataColumn newColumn = new DataColumn();
                newColumn.ColumnName = Column_Name[i];
                Result.Columns.Add(newColumn);
            }

            // This order fixes the accumulator positions read below: 0 經常門, 1 資本門, 2 預算數, 3 累計執行數.
            // new_data is filled in the same order.
            List<string> money_list = new List<string>();
            money_list.Add("經常門");
            money_list.Add("資本門");
            money_list.Add("預算數");
            money_list.Add("累計執行數");

            ReportFun fun = new ReportFun();
            //---宣告---
            string chk_name = "";
            string city_name = "";
            List<double> group_money = fun.Init_Data(money_list);
            List<double> grand_total = fun.Init_Data(money_list);
            // row_index tracks the position of the last row added to Result. group_sum maps each
            // plan row's position to its totals. group_index is the plan row still collecting
            // totals.
            int row_index = -1;
            int group_index = 0;
            Dictionary<int, List<double>> group_sum = new Dictionary<int, List<double>>();
            Dictionary<string, List<double>> city_money = new Dictionary<string, List<double>>();
            //-----
            DataRow groupRow = Result.NewRow();
            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {                
                // A new plan row starts whenever plnPlanName differs from the previous source row,
                // so rows of one plan must be adjacent; a plan split apart yields separate rows.
                // An empty plan name also starts a new row each time, because chk_name stays
                // empty.
                if (chk_name == "" || chk_name != Data.Rows[i]["plnPlanName"].ToString())
                {
                    chk_name = Data.Rows[i]["plnPlanName"].ToString();
                    groupRow = Result.NewRow();
                    // 機關名稱 is a fixed literal on every plan row, not a value from the data.
                    groupRow["機關名稱"] = "calromex";  //20201006 改為固定
                    groupRow["計畫名稱編碼"] = Data.Rows[i]["plnPlanCode"].ToString();
                    groupRow["計畫項目"] = Data.Rows[i]["計畫項目"].ToString();
                    groupRow["子計畫名稱"] = "";
                    Result.Rows.Add(groupRow);

                    // This method adds only plan rows, so after the increment row_index equals
                    // groupRow's position in Result.
                    row_index++;
                    // The new key gets a provisional value, then the previous plan's key receives
                    // its finished totals. For example, plans A, A, B give rows 0 and 1: when B
                    // starts, key 1 is added and key 0 gets A's totals, and key 1 is settled after
                    // the loop.
                    group_sum.Add(row_index, group_money);

                    if (group_sum.ContainsKey(group_index))
                    {
                        group_sum[group_index] = fun.Update_Data(group_money);
                    }

                    group_index = row_index;
                    group_money = fun.Reset_Data(group_money);
                }

                // Each source row writes its city's budget and cumulative execution into the
                // current plan row; a later row for the same city in the same plan overwrites the
                // cell. A 縣市別 value not in Get_CityName has no column and makes the DataRow
                // indexer throw an ArgumentException.
                city_name = Data.Rows[i]["縣市別"].ToString();
                groupRow[city_name + "預算數"] = Data.Rows[i]["經資門預算合計"].ToString();
                groupRow[city_name + "累計執行數"] = Data.Rows[i]["截至本月累計執行數"].ToString();


                List<string> new_data = new List<string>();
                new_data.Add(Data.Rows[i]["經常門預算"].ToString());
                new_data.Add(Data.Rows[i]["資本門預算"].ToString());
                new_data.Add(Data.Rows[i]["經資門預算合計"].ToString());
                new_data.Add(Data.Rows[i]["截至本月累計執行數"].ToString());
                //20201111 更新各縣市資料
                if (!city_money.ContainsKey(city_name ))
                {
                    List<double> new_list = fun.Init_Data(money_list);
                    city_money.Add(city_name , fun.Sum_Data(new_list, new_data));
                }
                else
                {
                    List<double> sum_list = city_money[city_name];
                    city_money[city_name] = fun.Sum_Data(sum_list, new_data);
                }                

                // Every source row adds to both the current plan's totals and the grand totals.
                group_money = fun.Sum_Data(group_money, new_data);

                //計畫項目總計
                grand_total = fun.Sum_Data(grand_total, new_data);
            }

            // The loop never closes the last plan, so its totals are stored here. With no input
            // rows the dictionary is empty and this step is skipped.
            if (group_sum.Keys.Count > 0)
            {
                group_sum[group_index] = group_money;
            }

            // Must run before the total row is inserted, because group_sum keys are row positions
            // that InsertAt at 0 shifts by one.
            Result = Update_AllData(Result, group_sum);

            //合計
            DataRow SumRow = Result.NewRow();
            SumRow["機關名稱"] = "合計";
            // Each subtotal column takes the same value as its detail column, and 經資門總計 and 預算數
            // both take the combined budget.
            SumRow["經常門"] = grand_total[0];
            SumRow["經常門小計"] = grand_total[0];
            SumRow["資本門"] = grand_total[1];
            SumRow["資本門小計"] = grand_total[1];
            SumRow["經資門總計"] = grand_total[2];
            SumRow["預算數"] = grand_total[2];
            SumRow["累計執行數"] = grand_total[3];

            // Placed first so Update_City_Data below can address it as index 0 and btnExport_Click
            // finds it as row 0.
            Result.Rows.InsertAt(SumRow, 0);

            Result = Update_City_Data(Result, 0, city_money);

            return Result;
        }

        #region Excel匯出 (不要更改)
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
                // item.Key is a row position, and the list is read by position in money_list
                // order.
                dt.Rows[item.Key]["經常門"] = item.Value[0];
                dt.Rows[item.Key]["經常門小計"] = item.Value[0];
                dt.Rows[item.Key]["資本門"] = item.Value[1];
                dt.Rows[item.Key]["資本門小計"] = item.Value[1];
                dt.Rows[item.Key]["經資門總計"] = item.Value[2];
                dt.Rows[item.Key]["預算數"] = item.Value[2];
                dt.Rows[item.Key]["累計執行數"] = item.Value[3];
            }

            return dt;
        }

        #endregion

        #region 取得縣市名稱(依縣市排序)
        private List<string> Get_CityName()
        {
            // This order sets the order of the per-city column groups. Names must match the 縣市別
            // values exactly.
            List<string> Result = new List<string> { "宜蘭縣", "新竹縣", "苗栗縣", "彰化縣", "南投縣",
                                                        "雲林縣","嘉義縣","屏東縣","台東縣","花蓮縣","澎湖縣",
                                                        "基隆市","新竹市","嘉義市",
                                                        "新北市","台北市","桃園市","台中市","台南市","高雄市",
                                                        "金門縣","連江縣"
            };

            return Result;
        }
        #endregion

        /// <summary>
        /// 塞入各縣市資料到dt
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="index"></param>
        /// <param name="city_money"></param>
        /// <returns></returns>
        private DataTable Update_City_Data(DataTable dt, int index, Dictionary<string, List<double>> city_money)
        {
            foreach (var item in city_money)
            {
                // Only the budget total (position 2) and cumulative execution total (position 3)
                // are written per city, both into the row at index.
                dt.Rows[index][item.Key + "預算數"] = item.Value[2];
                dt.Rows[index][item.Key + "累計執行數"] = item.Value[3];
            }

            return dt;
        }
    }
}
