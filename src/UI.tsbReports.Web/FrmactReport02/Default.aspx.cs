/*
 * Fills a default date range on the first request, and on postback turns the search panel's values
 * into criteria for actReport02.SelectData with DefYear. The same loadData result feeds either an
 * Excel download or the grid inside the update panel.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using DB.Base.BIZ;
using DB.tsbReports.DAT;
using ToolsFun;
using ShareFunc;
using ExcelHelper;
using MyLibrary;

namespace UI.tsbReports.Web.FrmactReport02
{
    public partial class Default : Core.BaseForm.basePage
    {
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                initCtl();
            }
        }

        private void initCtl()
        {
            DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            txtStartDate.Text = string.Format("{0}/{1:00}/01", DefYear, date.Month);
            // The year comes from DefYear, while the month and day come from today; in March the
            // range is DefYear/03/01 to DefYear/03/31, the end found by stepping to next month's
            // first day and back one day.
            date = date.AddMonths(1).AddDays(-1);
            txtEndDate.Text = string.Format("{0}/{1:00}/{2:00}", DefYear, date.Month, date.Day);
        }

        private DataTable loadData()
        {
            DataFunc.SetSearchValue(SearchValue, pnlSearch, "");
            string date = SearchValue["StartDate"];
            // Empty dates are left as they are; only filled ones are rewritten by StrToDate before
            // the query.
            if (!string.IsNullOrEmpty(date)) SearchValue["StartDate"] = WebDateFun.StrToDate(SearchValue["StartDate"], WebDateFun.DateType.Common);
            date = SearchValue["EndDate"];
            if (!string.IsNullOrEmpty(date)) SearchValue["EndDate"] = WebDateFun.StrToDate(SearchValue["EndDate"], WebDateFun.DateType.Common);

            actReport02 myObj = new actReport02();
            DataTable myDt = myObj.SelectData(SearchValue, DefYear);
            return myDt;
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            DataTable myDt = loadData();
            if (0 < myDt.Rows.Count)
            {
                string fileName = "actReport02";  //匯出檔名

                //把Token放到Cookie
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                ShowExcelObj.ShowExcel(myDt, fileName + ".xls");
            }
            else
            {
                JavaScriptExt.Alert("無資料可匯出。");
            }
        }

        protected void btnPage_Click(object sender, EventArgs e)
        {
            DataTable myDt = loadData();
            GridView1.DataSource = myDt;
            GridView1.DataBind();
            // The client-side upCallBack is queued to run after the grid rebinds; the ucCB key
            // stops a second registration within the same request.
            ScriptManager.RegisterStartupScript(Page, GetType(), "ucCB", "upCallBack();", true);
        }
    }
}
