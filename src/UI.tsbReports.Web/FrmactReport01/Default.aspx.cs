/*
 * Builds an Excel export of a report for the default year. On the first request, the page fills a
 * plan-code dropdown and a three-option type dropdown. On export, it records the search panel's
 * values into SearchValue, loads rows through actReport01.SelectData and copies them into a
 * nine-column table that ends with a totals row. It then adds a 類型 column whose first row holds a
 * short title for the chosen type, sets a cookie from the download-token hidden field and streams
 * the table as actReport01.xls.
 */
using System;
using System.Data;
using Core.BaseForm;
using DB.Base.BIZ;
using DB.dorreTor.DAT;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using ToolsFun;
using ShareTable.DAO;
using ShareFunc;
using System.Collections.Generic;
using UI.tsbReports.Web;

namespace UI.dorreTor.Web.FrmactReport01
{
    public partial class Default : basePage
    {
        #region - 事件 -

        /// <summary>
        /// Page_PreRender
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Binding runs only on the first request, so a postback does not reset the user's
            // dropdown choices.
            if (!IsPostBack)
            {
                BindControlsData();
            }
        }

        #region - BindControlsData -

        /// <summary>
        /// BindControlsData
        /// </summary>
        private void BindControlsData()
        {
            //計畫科目
            using (codPlanCodeDAO dao = new codPlanCodeDAO())
            {
                // The plan list is loaded for DefYear, converted to a short, then turned into a
                // DataTable for the dropdown binder.
                var data = DBFunc.ModelToDT(dao.getList(DBConvert.ToShort(DefYear, 0)));
                TmbmFunc.BindPlanDDL(ddlplnPlanCode, data, "", "", true);
            }

            //類型
            ddlType.Items.Clear();
            // The values "1", "2" and "3" are the keys btnExport_Click switches on to pick the
            // title. Export_Report_Data also checks for "1" to choose the remaining-amount column.
            ddlType.Items.Add(new System.Web.UI.WebControls.ListItem("暫付數仍有餘額", "1"));
            ddlType.Items.Add(new System.Web.UI.WebControls.ListItem("未結案件", "2"));
            ddlType.Items.Add(new System.Web.UI.WebControls.ListItem("已決標未結案件", "3"));
        }
        #endregion
        /// <summary>
        /// 匯出Excel按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // This must run before GetReport_Data, because that method passes SearchValue to the
            // query.
            DataFunc.SetSearchValue(SearchValue, pnlSearch, DefYear.ToString());

            string select_Type = ddlType.SelectedItem.Value;
            string Title_Str = "";

            // Any value other than the three added in BindControlsData leaves Title_Str empty.
            switch (select_Type)
            {
                case "1":
                    Title_Str = "暫付";
                    break;

                case "2":
                    Title_Str = "簽證";
                    break;

                case "3":
                    Title_Str = "決標";
                    break;
            }

            DataTable dtb_Data = GetReport_Data(DefYear);
            DataColumn dc = new DataColumn();
            dc.ColumnName = "類型";
            DataTable dtbExcel = new DataTable();
            string fileName = "actReport01";//檔名

            //匯出DATATABEL的資料
            if (dtb_Data.Rows.Count > 0)
            {
                // The result holds one row per data row plus a final totals row. For example,
                // three data rows give four rows, and only the first row gets the 類型 value.
                dtbExcel = Export_Report_Data(dtb_Data, select_Type);

                //加一個類別在首筆資料
                dtbExcel.Columns.Add(dc);
                dtbExcel.Rows[0]["類型"] = Title_Str;
            }
            else
            {
                // With no data, the sheet has only the 類型 column and a single row carrying the
                // title.
                dtbExcel.Columns.Add(dc);
                DataRow dr = dtbExcel.NewRow();
                dtbExcel.Rows.Add(dr);
                dtbExcel.Rows[0]["類型"] = Title_Str;
            }

            // The cookie carries the hidden field's current token value with the file response.
            Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
            ExcelHelper.ShowExcelObj.ShowExcel(dtbExcel, fileName + ".xls", null, true, null, true, null, 1, 0, "1", null, null, null);
        }
        #endregion
        /// <summary>
        /// 取得報表資料
        /// </summary>
        /// <param name="acmYear">會記年度</param>
        /// <returns></returns>
        private DataTable GetReport_Data(int acmYear)
        {
            actReport01 dat = new actReport01();
            return dat.SelectData(SearchValue, acmYear);

        }

        /// <summary>
        /// 產生匯出報表資料
        /// </summary>
        /// <param name="Data">資料</param>
        /// <param name="type">類型</param>
        /// <returns></returns>
        private DataTable Export_Report_Data(DataTable Data, string type)
        {
            DataTable dtbExport = new DataTable();
            // These headers are the exported columns in output order. The last four are the ones
            // that get totals.
            List<string> list_ExportDtb = new List<string>() { "日期", "計畫名稱", "動支編號", "摘要", "廠商", "簽證數", "支付數", "暫付數", "剩餘數" };
            List<string> list_SumDtb = new List<string>();
            ReportFun reportFun;
            List<double> list_Sum;

            DataRow drData;
            DataRow drSum;

            for (int i = 0; i <= list_ExportDtb.Count - 1; i++)
            {
                DataColumn dc = new DataColumn();
                dc.ColumnName = list_ExportDtb[i];
                dtbExport.Columns.Add(dc);
            }

            #region - "合計列"方法 -
            list_SumDtb = new List<string>();
            list_SumDtb.Add("簽證數");
            list_SumDtb.Add("支付數");
            list_SumDtb.Add("暫付數");
            list_SumDtb.Add("剩餘數");
            //初始化list
            reportFun = new ReportFun();
            // The list returned here is read back by index 0–3 at the end. Those positions follow
            // the order of list_SumDtb and the order in which each row's values are appended
            // below, so all three orders must stay in step.
            list_Sum = reportFun.Init_Data(list_SumDtb);
            #endregion

            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                drData = dtbExport.NewRow();
                drData["日期"] = Data.Rows[i]["傳票日期"].ToString();
                drData["計畫名稱"] = Data.Rows[i]["計畫科目名稱"].ToString();
                drData["動支編號"] = Data.Rows[i]["動支編號"].ToString();
                drData["摘要"] = Data.Rows[i]["摘要"].ToString();
                drData["廠商"] = Data.Rows[i]["廠商名稱"].ToString();
                drData["簽證數"] = Data.Rows[i]["核定金額"].ToString();
                drData["支付數"] = Data.Rows[i]["支付數"].ToString();
                drData["暫付數"] = Data.Rows[i]["預撥金額"].ToString();
                // Type "1" shows the advance balance (預撥餘額) as the remaining amount. Types "2" and
                // "3" show the unreconciled amount (未核銷金額) instead.
                if (type == "1")
                {
                    drData["剩餘數"] = Data.Rows[i]["預撥餘額"].ToString();

                }
                else
                {
                    drData["剩餘數"] = Data.Rows[i]["未核銷金額"].ToString();
                }
                dtbExport.Rows.Add(drData);

                //試算
                List<string> list_SumData = new List<string>();
                list_SumData.Add(Data.Rows[i]["核定金額"].ToString());
                list_SumData.Add(Data.Rows[i]["支付數"].ToString());
                list_SumData.Add(Data.Rows[i]["預撥金額"].ToString());
                if (type == "1")
                {
                    list_SumData.Add(Data.Rows[i]["預撥餘額"].ToString());

                }
                else
                {
                    list_SumData.Add(Data.Rows[i]["未核銷金額"].ToString());
                }

                // Sum_Data returns the running totals, and the result is reassigned so that the
                // next row builds on it.
                list_Sum = reportFun.Sum_Data(list_Sum, list_SumData);
            }

            //合計列
            drSum = dtbExport.NewRow();
            // The totals row labels itself in the plan-name column and leaves the date, number,
            // summary and vendor columns empty.
            drSum["計畫名稱"] = "合計";
            drSum["簽證數"] = list_Sum[0];
            drSum["支付數"] = list_Sum[1];
            drSum["暫付數"] = list_Sum[2];
            drSum["剩餘數"] = list_Sum[3];

            dtbExport.Rows.Add(drSum);

            return dtbExport;
        }
    }
}
