/*
 * Drives a report page that keeps search criteria in step with the search panel and exports a
 * plan-by-county budget execution sheet to Excel. On each request Page_Load reads page settings
 * and paging values from the query string. Page_PreRender then refills the month list, either
 * pushes SearchValue into the panel or reads it back, and forces tsbYear from the session. The
 * export button reads the session year and the chosen end month and fetches rows for months 1
 * through that month. Export_Report_Data reshapes them into 22 county rows plus a total row per
 * plan, and the sheet is sent with a download-token cookie.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using Core.BaseForm;
using Core.Model;
using DB.tsbReports.DAT;
using ExcelHelper;
using MyLibrary;
using ShareController;
using ToolsFun;
using UI.tsbReports.Web.ViewModels;
using UI.tsbReports.Web.ViewModels.FrmtsbReport;

#endregion

namespace UI.tsbReports.Web.FrmtsbReport03
{
    public partial class Default : basePage
    {
        /// <summary>
        ///     頁面設定
        /// </summary>
        public DefaultPageSettingViewModel PageSetting { get; set; }

        /// <summary>
        ///     預先載入
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Runs on every request, after Load and any click handler, so the month list is
            // rebuilt with 1 to 12 each time before the panel values are applied.
            BindControlsData();
            //從Request取得所有傳入的搜尋條件
            if (IsPostBack || Request.Url.Query.IndexOf("selectedIndex") > -1)
            {
                // On postback, or when a paging link carries selectedIndex, the current
                // SearchValue is written into the panel controls; on a fresh request it is read
                // from the controls instead.
                BindSearchData();
            }
            else
            {
                SearchValue = GetSearchData();
            }

            // Must follow the branch above, because GetSearchData returns a new dictionary that
            // has no tsbYear entry.
            ReLoad();

            BindPagination();
        }

        /// <summary>
        ///     　搜尋條件
        /// </summary>
        private void BindSearchData()
        {
            pnlSearch.SetControlsValue(SearchValue);
        }

        /// <summary>
        ///     頁面事件-載入
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Loaded once per page instance; at runtime GetType() is the generated ASP.NET page
            // class, so BaseType.Name is this code-behind class name, which serves as the settings
            // key.
            if (PageSetting == null)
            {
                PageSetting = WebPage.GetPageSettingsByModel<DefaultPageSettingViewModel>(GetType().BaseType.Name);
            }

            // pageIndex and selectedIndex come from the query string; ItemsCount starts at 0 and
            // nothing in this class changes it.
            base.PageBar = new PageBar
            {
                PageSize = PageSetting.PageSize,
                PageIndex = QueryString.GetValue("pageIndex", true).GetInt(),
                ItemsCount = 0,
                SelectedIndex = QueryString.GetValue("selectedIndex", true).GetInt()
            };
            // Fills the month list on first load only; PreRender fills it again on every request
            // regardless.
            if (!IsPostBack)
            {
                BindControlsData();
            }
        }

        #region 重新載入

        public void ReLoad(bool isResetIndex = false)
        {
            // Overwrites or adds tsbYear so the search always uses the session year;
            // Session["default_Year"] must be set, since calling ToString on a missing entry
            // throws NullReferenceException.
            if (SearchValue.ContainsKey("tsbYear"))
            {
                SearchValue["tsbYear"] = Session["default_Year"].ToString();
            }
            else
            {
                SearchValue.Add("tsbYear", Session["default_Year"].ToString());
            }
        }

        private void BindPagination()
        {
        }

        #endregion

        /// <summary>
        /// Returns a fresh dictionary on each call, filled from whatever the search panel controls
        /// currently hold.
        /// </summary>
        public Dictionary<string, string> GetSearchData()
        {
            var searchValue = new Dictionary<string, string>();
            pnlSearch.GetControlsValue(searchValue);
            return searchValue;
        }

        /// <summary>
        ///     　設置控制項資料
        /// </summary>
        private void BindControlsData()
        {
            //月份
            ddlMonthType.Items.Clear();
            // Text and value are both the unpadded month number, e.g. "3", which btnExport_Click
            // parses back into endMonth.
            for (int i = 1; i <= 12; i++)
            {
                ListItem item = new ListItem(i.ToString(), i.ToString());
                ddlMonthType.Items.Add(item);
            }
        }

        /// <summary>
        ///     匯出報表
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // The year comes from the session, not the panel, and the month range always starts at
            // 1.
            int tsbYear = (Session["default_Year"].ToString()).atoi();
            int endMonth = (ddlMonthType.SelectedItem.Value).atoi();
            SearchValue = GetSearchData();
            //先抓出查詢資料
            DataTable dtbResult = GetReport_Data(tsbYear, 1, endMonth);
            // The steps below need at least one row, because the period title is written into
            // Rows[0] of the reshaped table.
            if (dtbResult.Rows.Count > 0)
            {
                string saveFileTitle = "tsbReport03";
                DataTable dtbClone = Export_Report_Data(dtbResult);
                DataColumn colSection = new DataColumn();
                colSection.ColumnName = "區間";
                dtbClone.Columns.Add(colSection);
                // For example, year 112 and end month 3 give a title ending "112年01至03月"; only the
                // first row carries it.
                dtbClone.Rows[0]["區間"] = "補助計畫預算分配與執行一覽表[法定預算]      " + tsbYear + "年01" + "至" +  endMonth.ToString().PadLeft(2, '0') + "月";
                // The response that delivers the file also carries a cookie holding the token
                // value posted in hdfDownloadToken.
                System.Web.HttpCookie cookie = new System.Web.HttpCookie("hdfDownloadToken", hdfDownloadToken.Value);
                Response.AppendCookie(cookie);
                ShowExcelObj.ShowExcel(dtbClone, saveFileTitle + ".xls");
            }
            else
            {
                JavaScriptExt.Alert("無資料可匯出。");
            }
        }

        /// <summary>
        ///     抓報表資料
        /// </summary>
        /// <returns>DataTable</returns>
        private DataTable GetReport_Data(int tsbYear, int startMonth, int endMonth)
        {
            // Reads SearchValue, so it must be set before this call, as btnExport_Click does.
            tsbReport03 ctrl = new tsbReport03();
            return ctrl.SelectData(SearchValue, tsbYear, startMonth, endMonth);
        }

        /// <summary>
        /// 依辦公室所需求的格式做匯出
        /// </summary>
        /// <param name="Data">Data</param>
        /// <returns>DataTable</returns>
        private DataTable Export_Report_Data(DataTable Data)
        {
            // Source rows must arrive grouped by plnPlanName, with all rows of a plan adjacent; a
            // plan split across non-adjacent rows comes out as separate blocks.
            DataTable dt = new DataTable();
            //預設匯出的表頭格式
            List<string> ColName = new List<string>();
            ColName.Add("計畫名稱");
            ColName.Add("經常門");
            ColName.Add("資本門");
            ColName.Add("經資門總計");
            ColName.Add("受補助縣市");
            ColName.Add("預算數經常門");
            ColName.Add("預算數資本門");
            ColName.Add("預算數經資門總計");
            ColName.Add("累計執行數");
            ColName.Add("受補助縣市累計執行數");
            ColName.Add("合計");
            // A DataColumn created without a type defaults to string, so the double amounts stored
            // below are kept in their string form.
            for (int i = 0; i <= ColName.Count - 1; i++)
            {
                DataColumn data = new DataColumn();
                data.ColumnName = ColName[i];
                dt.Columns.Add(data);
            }
            //這裡將資料一一轉換成我們需要的格式
            string plnPlanName = "";
            // Per-plan totals of the four amounts, reset before each plan block is written.
            double Regular_Sum = 0;
            double Capital_Sum = 0;
            double Budget_Sum = 0;
            double Executed_Sum = 0;
            // Maps 縣市別 to its four amounts, in the order 經常門預算, 資本門預算, 經資門預算合計, 截至本月累計執行數, for the
            // plan currently being read.
            Dictionary<string, List<double>> Collect_city = new Dictionary<string, List<double>>();
            // Example: rows A/宜蘭縣, A/台北市, B/新竹縣. At i=0 and i=1 the counties are only stored. At
            // i=2 the name changes, so plan A is written as 22 county rows and a total row, and
            // 新竹縣 starts plan B's dictionary. After the loop plan B is written the same way,
            // giving 46 rows.
            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                //若是跟前筆資料的計畫名稱不同，就會創新的計畫名稱
                if (i != 0 && plnPlanName != Data.Rows[i]["plnPlanName"].ToString())
                {
                    // The first row never triggers this branch (i != 0), so a flush always writes
                    // the plan held in plnPlanName, which is still the previous row's plan.
                    Regular_Sum = 0;
                    Capital_Sum = 0;
                    Budget_Sum = 0;
                    Executed_Sum = 0;
                    //新的計畫名稱就會有22個縣市
                    for (int j = 0; j <= Get_CityName().Count - 1; j++)
                    {
                        // Rows follow the fixed Get_CityName order; a county with no source row
                        // keeps empty strings, and a 縣市別 not in that list is never written.
                        DataRow row = dt.NewRow();
                        row["計畫名稱"] = plnPlanName;
                        row["經常門"] = "";
                        row["資本門"] = "";
                        row["經資門總計"] = "";
                        row["受補助縣市"] = Get_CityName()[j];
                        row["預算數經常門"] = "";
                        row["預算數資本門"] = "";
                        row["預算數經資門總計"] = "";
                        row["累計執行數"] = "";
                        row["受補助縣市累計執行數"] = "";
                        //這段是因有可能22每個縣市中跳號，所以要確保一一能對照到相對的資料
                        foreach (var pair in Collect_city)
                        {
                            // Only a matched county adds to the totals, so the totals equal the
                            // sum of the amounts shown in this block.
                            if (Get_CityName()[j] == pair.Key)
                            {
                                row["預算數經常門"] = pair.Value[0];
                                row["預算數資本門"] = pair.Value[1];
                                row["預算數經資門總計"] = pair.Value[2];
                                row["累計執行數"] = pair.Value[3];
                                Regular_Sum += pair.Value[0];
                                Capital_Sum += pair.Value[1];
                                Budget_Sum += pair.Value[2];
                                Executed_Sum += pair.Value[3];
                                break;
                            }
                        }
                        dt.Rows.Add(row);
                    }
                    //最後會創一行是用來存22個縣市累計執行數的合計數
                    DataRow end_row = dt.NewRow();
                    // The total row holds only the label and the executed sum; its other cells
                    // stay DBNull.
                    end_row["預算數經資門總計"] = "合計";
                    end_row["累計執行數"] = Executed_Sum;
                    dt.Rows.Add(end_row);
                    // After 22 county rows and one total row are added, Count - 22 - 1 points at
                    // this block's first county row; e.g. a second block ending at Count 46 puts
                    // the three budget totals on row 23 and on no other row.
                    if (dt.Rows.Count > Get_CityName().Count)
                    {
                        //回到最後一個計畫名稱填入總的大計
                        dt.Rows[dt.Rows.Count - Get_CityName().Count - 1]["經常門"] = Regular_Sum;
                        dt.Rows[dt.Rows.Count - Get_CityName().Count - 1]["資本門"] = Capital_Sum;
                        dt.Rows[dt.Rows.Count - Get_CityName().Count - 1]["經資門總計"] = Budget_Sum;
                    }
                    //新的計畫名稱一定會有新的22縣市而所以要歸零才不會存在錯誤的資料
                    Collect_city.Clear();
                    // Starts the new plan's dictionary with the current row, which triggered the
                    // flush and would otherwise be dropped.
                    List<double> city_money = new List<double>();
                    city_money.Add(Data.Rows[i]["經常門預算"].ToString().atof());
                    city_money.Add(Data.Rows[i]["資本門預算"].ToString().atof());
                    city_money.Add(Data.Rows[i]["經資門預算合計"].ToString().atof());
                    city_money.Add(Data.Rows[i]["截至本月累計執行數"].ToString().atof());
                    // Dictionary.Add throws ArgumentException if the same 縣市別 appears twice within
                    // one plan.
                    Collect_city.Add(Data.Rows[i]["縣市別"].ToString(), city_money);
                   
                }
                else
                {
                    //若跟前筆計畫名稱時一樣的，只需存22個縣市
                    List<double> city_money = new List<double>();
                    city_money.Add(Data.Rows[i]["經常門預算"].ToString().atof());
                    city_money.Add(Data.Rows[i]["資本門預算"].ToString().atof());
                    city_money.Add(Data.Rows[i]["經資門預算合計"].ToString().atof());
                    city_money.Add(Data.Rows[i]["截至本月累計執行數"].ToString().atof());
                    Collect_city.Add(Data.Rows[i]["縣市別"].ToString(), city_money);
                }
                //存下這名稱是為了到新的計畫名稱時就能用來當計畫名稱
                plnPlanName = Data.Rows[i]["plnPlanName"].ToString();
            }
            // Clears the totals of the last flushed plan; the final plan's rows are still only in
            // Collect_city.
            Regular_Sum = 0;
            Capital_Sum = 0;
            Budget_Sum = 0;
            Executed_Sum = 0;
            //判斷22個縣市資料是否有大於0，大於0就會創最後一行，把22個縣市累計執行數作總和
            if (Collect_city.Count > 0)
            {
                // Collect_city is empty only when Data has no rows, in which case the table is
                // returned with header columns and no rows.
                for (int j = 0; j <= Get_CityName().Count - 1; j++)
                {
                    DataRow row = dt.NewRow();
                    row["計畫名稱"] = plnPlanName;
                    row["經常門"] = "";
                    row["資本門"] = "";
                    row["經資門總計"] = "";
                    row["受補助縣市"] = Get_CityName()[j];
                    row["預算數經常門"] = "";
                    row["預算數資本門"] = "";
                    row["預算數經資門總計"] = "";
                    row["累計執行數"] = "";
                    row["受補助縣市累計執行數"] = "";
                    //這段是因有可能22每個縣市中跳號，所以要確保一一能對照到相對的資料
                    foreach (var pair in Collect_city)
                    {
                        if (Get_CityName()[j] == pair.Key)
                        {
                            row["預算數經常門"] = pair.Value[0];
                            row["預算數資本門"] = pair.Value[1];
                            row["預算數經資門總計"] = pair.Value[2];
                            row["累計執行數"] = pair.Value[3];
                            Regular_Sum += pair.Value[0];
                            Capital_Sum += pair.Value[1];
                            Budget_Sum += pair.Value[2];
                            Executed_Sum += pair.Value[3];
                            break;
                        }
                    }
                    dt.Rows.Add(row);
                }
                DataRow end_row = dt.NewRow();
                end_row["預算數經資門總計"] = "合計";
                end_row["累計執行數"] = Executed_Sum;
                dt.Rows.Add(end_row);
                //回到最後一個計畫名稱填入總的大計
                if (dt.Rows.Count > Get_CityName().Count)
                {
                    dt.Rows[dt.Rows.Count - Get_CityName().Count - 1]["經常門"] = Regular_Sum;
                    dt.Rows[dt.Rows.Count - Get_CityName().Count - 1]["資本門"] = Capital_Sum;
                    dt.Rows[dt.Rows.Count - Get_CityName().Count - 1]["經資門總計"] = Budget_Sum;
                }
            }
            // Holds 23 rows per plan group: 22 county rows and one total row.
            return dt;
        }

        /// <summary>
        /// 創22縣市名稱
        /// </summary>
        /// <returns>List</returns>
        private List<string> Get_CityName()
        {
            // Builds a new 22-name list on each call; its order sets the county row order in every
            // plan block, and source 縣市別 text must match these names exactly.
            List<string> City_Name = new List<string>() { "宜蘭縣", "新竹縣", "苗栗縣", "彰化縣", "南投縣", "雲林縣", "嘉義縣", "屏東縣", "台東縣", "花蓮縣", "澎湖縣", "基隆市", "新竹市", "嘉義市", "新北市", "台北市", "桃園市", "台中市", "台南市", "高雄市", "金門縣", "連江縣" };
            return City_Name;
        }
    }
}
