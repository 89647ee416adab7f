/*
 * Renders a search form of plan-code, month, city and payee-role dropdowns, and on export runs the
 * tsbReport08 query and sends the rows, with a 受委辦單位 column, as an .xls download. Page_Load loads
 * page settings and builds a PageBar from the query string. Page_PreRender rebuilds every dropdown
 * and either restores the saved search values into the panel or captures the panel's current
 * values. Here the search dictionary is a private property kept in Session, and the export passes
 * that same dictionary to the data layer. The session value default_Year drives the plan-code
 * filter, the tsbYear search entry and the export's period text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using UI.tsbReports.Web.ViewModels.FrmtsbReport;
using codPlanCodeT.Domain.DTOs;
using Core.BaseForm;
using Unity;
using DB.tsbReports.DAT;
using MyLibrary;
using System.Collections;
using codPlanCodeT.Interface.Service;
using tsbCityT.Interface.Service;
using tsbCityT.Domain.DTOs;
using tsbPayeeRoleT.Interface.Service;
using tsbPayeeRoleT.Domain.DTOs;
using System.Data;
using ToolsFun;
using Core.Model;
using ExcelHelper;
namespace UI.tsbReports.Web.FrmtsbReport08
{
    public partial class Default : basePage
    {
        #region 相依性服務注入
        /// <summary>
        /// Marked for Unity property injection; each of the three services fills one dropdown in
        /// BindControlsData.
        /// </summary>
        [Dependency]
        public IcodPlanCodeService _codePlanCodeService { get; set; }
        [Dependency]
        public ItsbCityService _tsbCityService { get; set; }
        [Dependency]
        public ItsbPayeeRoleService _tsbPayeeRoleService { get; set; }
        #endregion

        /// <summary>
        /// Kept in ViewState, so it survives postbacks of this page only; it reads null until
        /// something sets it.
        /// </summary>
        public string Mod
        {
            get { return ViewState["Mod"] != null ? ViewState["Mod"] as string : null; }
            set { ViewState["Mod"] = value; }
        }

        /// <summary>
        /// Stored in Session under the key SearchValue, so it lasts across requests of the session.
        /// When the session holds none, the getter returns a new empty dictionary that is not
        /// written back, so ReLoad's change only persists once a dictionary has been assigned.
        /// </summary>
        private Dictionary<string, string> SearchValue
        {
            get { return Session["SearchValue"] != null ? (Dictionary<string, string>)Session["SearchValue"] : new Dictionary<string, string>(); }
            set { Session["SearchValue"] = value; }
        }

        /// <summary>
        /// Loaded in Page_Load only while still null; only PageSize is read from it here.
        /// </summary>
        public DefaultPageSettingViewModel PageSetting { get; set; }

        /// <summary>
        /// Rebuilt on every Page_Load from the pageIndex and selectedIndex query values.
        /// </summary>
        private PageBar PageBar { get; set; }//分頁資訊

        protected void Page_PreRender(object sender, EventArgs e)
        {
            //載入下拉資料
            BindControlsData();
            // The dropdowns were just cleared and refilled, so any selection has to be restored
            // after that step. It is restored from SearchValue on postbacks and when the URL
            // carries selectedIndex; otherwise the panel's current values are stored into
            // SearchValue.
            if (this.IsPostBack || Request.Url.Query.IndexOf("selectedIndex") > -1)
            {
                BindSearchData();
            }
            else
            {
                //GetSearchData則回的是搜尋欄位的key及輸入的value(dropdownlist為Value)，然後指定給SearchValue
                SearchValue = GetSearchData();
            }

            // Runs after either branch to put the session year into SearchValue under tsbYear.
            ReLoad(false);

            BindPagination();
        }

        /// <summary>
        /// 綁搜尋資料
        /// </summary>
        private void BindSearchData()
        {
            // Needs the dropdown items to exist already, which Page_PreRender ensures by calling
            // BindControlsData first.
            pnlSearch.SetControlsValue(SearchValue);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (PageSetting == null)
            {
                // At run time the page's type derives from this class, so the settings key passed
                // is this class's name, Default.
                PageSetting = MyLibrary.WebPage.GetPageSettingsByModel<DefaultPageSettingViewModel>(this.GetType().BaseType.Name);
            }
            //分頁相關設定初始化
            this.PageBar = new PageBar()
            {
                PageSize = this.PageSetting.PageSize,


                //已在網址則取得查詢並給予值，否則為null返回預設1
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
        /// Session["default_Year"] must be set, since ToString is called on it; the key is added if
        /// missing and replaced if present.
        /// </summary>
        public void ReLoad(bool isResetIndex = false)
        {
            if (this.SearchValue.ContainsKey("tsbYear"))
            {
                this.SearchValue["tsbYear"] = Session["default_Year"].ToString();
            }
            else this.SearchValue.Add("tsbYear", Session["default_Year"].ToString());
        }
        /// <summary>
        /// 繫結分頁導覽列資料
        /// </summary>
        private void BindPagination()
        {
        }
        /// <summary>
        /// Builds a fresh dictionary from the controls in pnlSearch. Assigning it to SearchValue
        /// replaces the whole session entry.
        /// </summary>
        public Dictionary<string, string> GetSearchData()
        {
            var searchData = new Dictionary<string, string>();
            this.pnlSearch.GetControlsValue(searchData);
            return searchData;
        }
        /// <summary>
        /// 下拉資料來源
        /// </summary>
        private void BindControlsData()
        {
            //年度
            ddltsbPlanCode.Items.Clear();
            ddltsbPlanCode.Enabled = true;
            // Plan codes are kept only where codCodeVer equals this session year.
            int tmpSelectYear = Session["default_Year"].atoi();

            IEnumerable<codPlanCodeDTO> codePlanCodeQry =
                _codePlanCodeService.SelectAllData().Where(x => x.codCodeVer == tmpSelectYear);

            // Each of the three data-driven lists starts with a '.....' item with an empty value
            // before its data rows.
            ddltsbPlanCode.Items.Add(new ListItem(".....", ""));
            foreach (var planCode in codePlanCodeQry)
            {

                // Rewrites plnPlanName on the returned object itself: code A1 with name X displays
                // as '[A1] X', and level-2 codes get a leading full-width space so they show
                // indented.
                planCode.plnPlanName = "[" + planCode.plnPlanCode + "] " + planCode.plnPlanName;
                ListItem item = new ListItem(planCode.plnPlanName, planCode.plnPlanCode);
                if (planCode.plnLevel == 2) item.Text = "　" + item.Text;
                ddltsbPlanCode.Items.Add(item);
            }

            ddlStartMonth.Items.Clear();
            ddlEndMonth.Items.Clear();
            // Both month lists get 1 to 12 with text equal to value; btnExport_Click reads them
            // back as integers.
            for (int i = 1; i <= 12; i++)
            {
                ListItem StartMonth = new ListItem(i.ToString(), i.ToString());
                ddlStartMonth.Items.Add(StartMonth);

                ListItem EndMonth = new ListItem(i.ToString(), i.ToString());
                ddlEndMonth.Items.Add(EndMonth);

            }

            ddltsbCityName.Items.Clear();
            IEnumerable<tsbCityDTO> QryCity = _tsbCityService.SelectAllData();
            ddltsbCityName.Items.Add(new ListItem(".....", ""));
            //項目
            foreach (tsbCityDTO city in QryCity)
            {
                // The city name is both the shown text and the submitted value.
                ListItem item = new ListItem(city.tsbCityName, city.tsbCityName);
                ddltsbCityName.Items.Add(item);
            }

            ddltsbPayeeRoleType.Items.Clear();
            IEnumerable<tsbPayeeRoleDTO> QrytsbPayeeRole = _tsbPayeeRoleService.SelectAllData();
            ddltsbPayeeRoleType.Items.Add(new ListItem(".....", ""));
            //受款人類別
            foreach (tsbPayeeRoleDTO payeeRole in QrytsbPayeeRole)
            {
                // Shows 'No.Name' but submits only the role number.
                ListItem item = new ListItem(payeeRole.tsbPayeeRoleNo + "." + payeeRole.tsbPayeeRoleName, payeeRole.tsbPayeeRoleNo);
                ddltsbPayeeRoleType.Items.Add(item);
            }
        }

        #region 查詢及下拉式選單事件

        protected void btnExport_Click(object sender, EventArgs e)
        {
            int year = Session["default_Year"].ToString().atoi();
            int StartMonth = ddlStartMonth.SelectedItem.Value.atoi();
            int EndMonth = ddlEndMonth.SelectedItem.Value.atoi();
            // Example: start 5 and end 3 show the message and produce no file; equal months pass.
            if (StartMonth > EndMonth)
            {
                WebMsgFun.Show("起始月不可大於迄末月");
            }
            else
            {
                // Stores the panel's current values in the session before the query, because
                // GetReport_Data reads SearchValue rather than taking it as an argument.
                SearchValue = GetSearchData();
                DataTable Data = GetReport_Data(year, StartMonth, EndMonth);

                string fileName = "tsbReport08_temp";
                DataTable ExportTable = new DataTable();

                DataColumn Column = new DataColumn();
                Column.ColumnName = "區間";

                // The period text always goes into row 0 of a 區間 column. With data it sits beside
                // the first data row; with no data, a single otherwise empty row is created to
                // hold it.
                if (Data.Rows.Count > 0)
                {
                    ExportTable = Export_Report_Data(Data);
                    ExportTable.Columns.Add(Column);
                    ExportTable.Rows[0]["區間"] = year + "年度 " + Get_Date_Data(year, StartMonth, EndMonth);
                }
                else
                {
                    ExportTable.Columns.Add(Column);
                    DataRow dr = ExportTable.NewRow();
                    ExportTable.Rows.Add(dr);
                    ExportTable.Rows[0]["區間"] = year + "年度 " + Get_Date_Data(year, StartMonth, EndMonth);
                }

                // 先往Response來建立，Cookie
                Response.AppendCookie(new HttpCookie(
                    "hdfDownloadToken",
                    hdfDownloadToken.Value));

                // The hdfDownloadToken cookie, carrying the hidden field's value, is appended
                // before this call so it is already on the Response when the workbook is written.
                ExcelHelper.ShowExcelObj.ShowExcel(ExportTable, fileName + ".xls", null, true, null, true, null, 1, 0, "1", null, null, null);
            }
        }

        #region 匯出文字組合

        /// <summary>
        /// Builds the period text from the first day of start_month to the last day of end_month;
        /// only end_month and, for February, year affect the day.
        /// </summary>
        private string Get_Date_Data(int year, int start_month, int end_month)
        {
            string Date_String = "";
            string day_string = "";

            if (end_month == 1 || end_month == 3 || end_month == 5 || end_month == 7 || end_month == 8 || end_month == 10 || end_month == 12) { day_string = "31"; }
            if (end_month == 4 || end_month == 6 || end_month == 9 || end_month == 11) { day_string = "30"; }

            if (end_month == 2)
            {
                // The year is offset by 1911 and tested only for divisibility by 4. For example,
                // 113 gives 2024, so February ends on the 29th, while 112 gives 2023 and the 28th.
                if ((year+1911) % 4 == 0)
                {
                    day_string = "29";
                }
                else
                {
                    day_string = "28";
                }
            }

            // Example: start 1 and end 6 give '1/1~6/30'; a month outside 1 to 12 leaves the day
            // part empty.
            Date_String = start_month + "/1~" + end_month + "/" + day_string;

            return Date_String;
        }

        #endregion

        #region 匯出資料

        /// <summary>
        /// Creates the tsbReport08 data object on each call and hands it the session-held
        /// SearchValue plus the year and month range.
        /// </summary>
        private DataTable GetReport_Data(int tsbYear, int startMonth, int endMonth)
        {
            tsbReport08 dat = new tsbReport08();
            return dat.SelectData(SearchValue, tsbYear, startMonth, endMonth);
        }

        #region 匯出EXCEL

        /// <summary>
        /// Copies the five report columns by name into a new table of strings. Each name must exist
        /// in Data or the row indexer throws, and DBNull values become empty strings through
        /// ToString.
        /// </summary>
        private DataTable Export_Report_Data(DataTable Data)
        {
            DataTable Export_Table = new DataTable();
            List<string> Cols = new List<string>(){ "科目分支", "受委辦單位", "摘要", "核定數", "執行數" };
            DataColumn Column;
            DataRow Drow;

            for (int i = 0; i <= Cols.Count - 1; i++)
            {
                Column = new DataColumn();
                Column.ColumnName = Cols[i];
                Export_Table.Columns.Add(Column);
            }

            Drow = Export_Table.NewRow();

            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {

                // A fresh row is made for each source row and added only after all five cells are
                // set.
                Drow = Export_Table.NewRow();
                Drow["科目分支"] = Data.Rows[i]["科目分支"].ToString();
                Drow["受委辦單位"] = Data.Rows[i]["受委辦單位"].ToString();
                Drow["摘要"] = Data.Rows[i]["摘要"].ToString();
                Drow["核定數"] = Data.Rows[i]["核定數"].ToString();
                Drow["執行數"] = Data.Rows[i]["執行數"].ToString();
                Export_Table.Rows.Add(Drow);
            }

            return Export_Table;
        }

        #endregion

        #endregion

        #endregion
    }
}
