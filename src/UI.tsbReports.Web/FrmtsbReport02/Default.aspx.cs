/*
 * Builds a year-based grant report from the chosen search filters, then either sends it as an
 * Excel file or lists its attachment files in a grid; a separate handler exports a one-row cover
 * sheet. The export handler reads source rows and passes them to Export_Report_Data, which
 * reshapes them into year total rows, subcategory subtotal rows and detail rows. It then resolves
 * footnotes and attachment labels. Three per-request dictionaries link these steps:
 * Export_Report_Data fills the memo-code and attachment-code sets, GetRemark turns the memo codes
 * into numbered notes and fills the code-to-label map, and Mapping_Memo reads both, so the calls
 * must stay in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DB.Base.BIZ;
using DB.tsbReports.DAT;
using Core.BaseForm;
using MyLibrary;
using ExcelHelper;
using ToolsFun;
using ShareController.Controller;
using System.Data.SqlClient;
using ShareFunc;
using ShareController.PublicFun;

namespace UI.tsbReports.Web.FrmtsbReport02
{
    public partial class Default : basePage
    {
        // <summary>
        //所有的備註
        // </summary>
        Dictionary<string, string> all_memo = new Dictionary<string, string>();
        // <summary>
        // 備註對應表
        // </summary>
        Dictionary<string, string> memo_mapping = new Dictionary<string, string>();
        // <summary>
        // 蒐集有出現的檔案代碼
        // </summary>
        Dictionary<string, string> all_file = new Dictionary<string, string>();

        protected void Page_PreRender(object sender, EventArgs e)
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Controls are filled only on the first request; rebinding on postbacks would replace
            // the user's selections before the click handlers read them.
            if (!IsPostBack )
            {
                BindControlsData();
            }            
        }
        //載入基本設定
        public Dictionary<string, string> GetSearchData()
        {
            // The search panel copies its controls' values into this dictionary; the click
            // handlers store it in SearchValue, which GetReport_Data passes to the data layer.
            Dictionary<string, string> result_search = new Dictionary<string, string>();
            //取得預算編號&狀況&來源
            pnlSearch.GetControlsValue(result_search);
            return result_search;
        }
        private void BindControlsData()
        {
            // Both code lists load for DefYear, and the same department list feeds the budget-unit
            // and marking-unit dropdowns.
            ddltsbPlanCode.DataSource = new PlanCodeController().GetListBycodCodeVer(DefYear, false, false, 3, false, false);
            ddltsbPlanCode.DataBind();
            ddltsbOutlayCode.DataSource = new OutlayCodeController().GetListByOutlayCode(DefYear, "04", false, false,3);
            ddltsbOutlayCode.DataBind();

            List<ListItem> departList = new DepartNameController().GetAllList(false);
            ddltsbBgtUnitNo.DataSource = departList;
            ddltsbBgtUnitNo.DataBind();
            ddltsbMarkUnitNo.DataSource = departList;
            ddltsbMarkUnitNo.DataBind();

            ddltsbPassFlag.Items.Clear();
            // The empty value means no filter; "1" and "0" reach the report query as passFlag.
            ddltsbPassFlag.Items.Add(new ListItem(".....", ""));
            ddltsbPassFlag.Items.Add(new ListItem("是", "1"));
            ddltsbPassFlag.Items.Add(new ListItem("否", "0"));
            // The session year is a Republic of China year, so 1911 is added wherever it is
            // compared with, or used as, a Gregorian year.
            int default_year = StrFun.atoi(Session["default_Year"].ToString());
            //依照年度範圍
            DateTime now = DateTime.Today;

            txtStartDate.Text = default_year.ToString() + "/01/01";
            // A past year gets the whole year as its range, while the current or a later year ends
            // at the last day of today's month. Example: with year 112 (2023) and today in May
            // 2023 the end date is "112/5/31", because the month is not zero-padded; if today were
            // in 2024 it would be "112/12/31".
            if (default_year +1911 < now.Year)
            {
                txtEndDate.Text = default_year.ToString() + "/12/31";
            }
            else
            {
                // DaysInMonth is given the Gregorian year, so February of a leap year yields 29.
                txtEndDate.Text = default_year.ToString() + "/" + now.Month.ToString() + "/" + DateTime.DaysInMonth((default_year + 1911), now.Month);
            }
            //宣告暫付金額報表，下拉式選單
            ddlMoneyType.Items.Clear();
            // "3" is the no-filter choice here, unlike the pass-flag list, which uses an empty
            // value; the selected value reaches the query as PrePayCash.
            ddlMoneyType.Items.Add(new ListItem(".....", "3"));
            ddlMoneyType.Items.Add(new ListItem("暫付金額", "1"));
            ddlMoneyType.Items.Add(new ListItem("實支金額", "2"));
        }
        /// <summary>
        /// 表單資料透過網路傳送XML至本機Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // Serves both the export and the show-grid buttons: the report is always built, which
            // fills all_memo and all_file, and the button ID at the end decides whether the table
            // is downloaded or the attachment list is shown.
            int tsbYear = StrFun.atoi(Session["default_Year"].ToString());
            string passFlag = ddltsbPassFlag.SelectedItem.Value;//通過與否的狀態
            //模式說明 1為暫付，2為實支
            string PrePayCash = ddlMoneyType.SelectedItem.Value;
            //搜尋條件
            SearchValue = GetSearchData();
            //日期轉換
            string startDate, endDate;
            startDate = txtStartDate.Text;
            endDate = txtEndDate.Text;
            startDate = WebDateFun.StrToDate(startDate, 0);//0:西元年
            endDate = WebDateFun.StrToDate(endDate, 0);//0:西元年
            //取Grid報表原始資料
            DataTable dtDataTable = GetReport_Data(tsbYear, startDate, endDate, passFlag,PrePayCash);
            string ReportName = "tsbReport02";
            //建立需要備註的欄位
            DataColumn memo = new DataColumn();
            memo.ColumnName = "FootMemo";
            //建立日期的欄位
            DataColumn ReportDate = new DataColumn();
            ReportDate.ColumnName = "DataDate";
            //該報表輸出的結果
            DataTable Data = new DataTable();
            //依輸出和顯示分為兩種情境
            if (dtDataTable.Rows.Count > 0)
            {
                // This must run before GetRemark and Mapping_Memo, because it is the step that
                // collects the memo and attachment codes those two read.
                Data = Export_Report_Data(dtDataTable);
                //任意備註---融入註釋
                DataTable memoData = GetRemark(tsbYear);
                // The footnote and date columns are appended after the report columns, and only
                // row 0 (the first year total row) gets values in them, so the report's footnote
                // text and year label travel in the first row.
                Data.Columns.Add(memo);
                Data.Columns.Add(ReportDate);
                if (memoData.Rows.Count > 0)
                {
                    // GetRemark returns at most one row, holding every numbered note joined by
                    // line breaks.
                    Data.Rows[0]["FootMemo"] = memoData.Rows[0]["備註"];
                }
                else
                {
                    Data.Rows[0]["FootMemo"] = "";
                }
                // Mapping_Memo depends on memo_mapping, which GetRemark filled just above; run
                // earlier, it would drop every code, because unmapped codes are discarded.
                Data = Mapping_Memo(Data);
                Data.Rows[0]["DataDate"] = "中華民國" + tsbYear.ToString() + "年度";
            }
            else
            {
                // With no source rows, a one-row table still carries the year label for the
                // export, and the grid is cleared by binding null.
                Data.Columns.Add(memo);
                Data.Columns.Add(ReportDate);
                DataRow nrow = Data.NewRow();
                Data.Rows.Add(nrow);
                Data.Rows[0]["DataDate"] = "中華民國" + tsbYear.ToString() + "年度";
                BindGridData(null);
            }
            
            
            
            // Both btnExport and btnShowGrid route here, and the ID alone decides the output.
            Button btn = sender as Button;
            //依按鈕分為兩種按鈕分別傳出去EXCEL檔和顯示在GRid中
            if (btn.ID == "btnExport")
            {
                //ExcelHelper
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                // ShowExcelObj writes the table to the response under the given file name; the
                // hidden field's token is returned as a cookie on that same response.
                ShowExcelObj.ShowExcel(Data, ReportName + ".xls");
            }
            else
            {
                // Grid 按下後的顯示
                DataTable Result_Data = GetGridData();
                // GetGridData returns an empty table unless the report collected attachment codes.
                BindGridData(Result_Data);
            }
            
        }
        /// <summary>
        /// 取得原始資料入口
        /// </summary>
        /// <param name="tsbYear"></param>
        /// <param name="passFlag"></param>
        /// <returns></returns>
        private DataTable GetReport_Data(int tsbYear, string startDate, string endDate, string passFlag,string PrePayCash)
        {
            tsbReport02 dat = new tsbReport02();
            // SearchValue must be set before this call; btnExport_Click assigns it from
            // GetSearchData first.
            return dat.SelectData(SearchValue, tsbYear, startDate, endDate, passFlag,PrePayCash);
        }
        /// <summary>
        /// 取得表尾的自由備註，假如註釋使用的話
        /// </summary>
        /// <param name="tsbYear"></param>
        /// <returns></returns>
        private DataTable GetRemark(int tsbYear)
        {
            //自由備註的資料欄的格式
            DataTable Remark_Table = new DataTable();
            DataColumn Remark = new DataColumn();
            Remark.ColumnName = "備註";
            Remark_Table.Columns.Add(Remark);
            //去取得符合資料的備註
            tsbReport02 dat = new tsbReport02();
            // Without collected codes the returned table has no rows, and btnExport_Click then
            // writes an empty footnote.
            if (all_memo.Count > 0)
            {
                // The data layer builds the query from the collected codes, then the matching memo
                // rows are read for the report year.
                string Memo_Set = dat.Get_Memo_Sql(all_memo);
                DataTable Memo_Data = dat.SelectMemoData(Memo_Set,tsbYear);
                // One row gathers all notes, numbered in the order the query returns them; e.g.
                // two memo rows give "註1：name1\r\n註2：name2\r\n".
                DataRow Set_Row = Remark_Table.NewRow();
                //轉成想要的格式
                for (int i = 0; i <= Memo_Data.Rows.Count - 1; i++)
                {
                    String tmp_no = (i + 1).ToString();
                    Set_Row["備註"] += "註" + tmp_no + "：" + Memo_Data.Rows[i]["tsbMemoName"].ToString();
                    //利用對應表去做mapping
                    Set_Row["備註"] += "\r\n";
                    // The first occurrence of an alias keeps its number; a repeated tsbAliasNo
                    // later in the result is not remapped, though its text is still appended under
                    // the new number.
                    if (!memo_mapping.ContainsKey(Memo_Data.Rows[i]["tsbAliasNo"].ToString()))
                    {
                        memo_mapping.Add(Memo_Data.Rows[i]["tsbAliasNo"].ToString(), "註" + tmp_no);
                    }
                }
                // The row is added after the loop, so a query returning nothing still yields one
                // row with no note text.
                Remark_Table.Rows.Add(Set_Row);
            }
            return Remark_Table;
        }
        /// <summary>
        /// 取得該報表所需的附件
        /// </summary>
        /// <returns></returns>
        private DataTable GetFile()
        {
            // Returns an empty table when no detail row had an attachment code, so Mapping_Memo
            // then labels nothing.
            DataTable Data = new DataTable();
            tsbReport02 dat = new tsbReport02();
            //取得使用到的附件
            if (all_file.Count > 0)
            {
                string Sql = dat.Get_File_Sql(all_file);
                Data = dat.SelectFileData(Sql);
            }
            return Data;
        }
        /// <summary>
        /// 取得給Grid顯示的檔名 
        /// </summary>
        /// <returns></returns>
        private DataTable GetGridData()
        {
            DataTable Data = new DataTable();
            tsbReport02 dat = new tsbReport02();
            if (all_file.Count > 0)
            {
                string Sql = dat.Show_File_Sql(all_file);
                // A relative path and two query-string pieces are passed to the data layer along
                // with the generated query.
                Data = dat.SelectShowFileData(Sql, "../../FUMS/Kernel/filex/?v=", "&s=R&k=");
            }
            return Data;
        }
        /// <summary>
        /// 給Grid顯示外部檔案名稱用
        /// </summary>
        /// <param name="dt"></param>
        public void BindGridData(DataTable dt)
        {
            // A null source clears the grid on DataBind.
            GridView1.DataSource = dt;
            GridView1.DataBind();
        }
        /// <summary>
        /// 處理最後呈現在Excel上的資料狀態
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private DataTable Export_Report_Data(DataTable Data)
        {
            //最後要呈現的DataTable
            DataTable Excel_Data = new DataTable();
            #region " 放入輸出的欄位"
            // This column order defines the exported layout. SubCatName holds the year label, the
            // subcategory name or the unit name depending on the row kind, and ColorVal is never
            // filled in this method.
            List<string> Excel_Colume = new List<string>(){
                    "縣市",//0
                    "SubCatName",//1
                    "補捐獎助計畫名稱",
                    "動支編號",
                    "組室",
                    "承辦人",
                    "列支科目名稱",
                    "預算數",
                    "已撥數",
                    "未撥數",
                    "合計",
                    "預決算比較增減數",
                    "計畫執行情形Y",
                    "計畫執行情形N",
                    "是否納入受補助單位預算Y",
                    "是否納入受補助單位預算N",
                    "計畫未完成原因",
                    "計畫完成結餘款_金額",
                    "收回繳庫日期",
                    "是否派員就地抽查Y",
                    "是否派員就地抽查N",
                    "備註",
                    "日期",
                    "傳票號碼",
                    "沖轉號碼",
                    "是否派員就地抽查檔案上傳附件代碼",
                    "ColorVal"
                            //底色用的
                };
            #endregion
            #region="放入表頭欄位"
            for (int i = 0; i <= Excel_Colume.Count - 1; i++)
            {
                DataColumn Head = new DataColumn();
                Head.ColumnName = Excel_Colume[i];
                Excel_Data.Columns.Add(Head);
            }
            #endregion

            //需要加總的欄位
            List<string> Money_field = new List<string>();
            // These five fields keep the same order as the Sum_Data list below and as indexes 0 to
            // 4 in Update_AllData; changing one order without the others writes sums into the
            // wrong columns.
            Money_field.Add("已撥數");
            Money_field.Add("未撥數");
            Money_field.Add("合計");
            Money_field.Add("預算數");
            Money_field.Add("預決算比較增減數");
            ReportFun Fun = new ReportFun();


            //年度
            string Year = "";
            //主分類
            string Level = "";
            //次分類
            string Code = "";
            //組室
            string Name = "";

            //累計
            List<double> Tmp_Sum = Fun.Init_Data(Money_field);
            // Sp_Sum is the running total for the current year and Sub_Sum the one for the current
            // subcategory; each is stored under its group row's position when the group ends.
            List<double> Sp_Sum = Fun.Init_Data(Money_field);
            //中分類
            List<double> Sub_Sum = Fun.Init_Data(Money_field);
            List<double> Tmp_Sp_Sum = Fun.Init_Data(Money_field);

            // Index is the position of the last row added to Excel_Data. It starts at -1 and goes
            // up once for each added row, so Update_AllData can use it directly as a row index.
            int Index = -1;
            //需要回寫的大分類列的位置
            int Need_Update_Index_T = 0;
            //需要回寫的中分類的位置
            int Need_Update_Index_S = 0;
            //大分類
            Dictionary<int, List<double>> T_Group_Sum_Money = new Dictionary<int, List<double>>();
            //中分類
            Dictionary<int, List<double>> S_Group_Sum_Money = new Dictionary<int, List<double>>();

            Dictionary<string, int> Sp_Sum_Money_Index = new Dictionary<string, int>();

            // Tmp_Row is replaced with a fresh row before each add.
            DataRow Tmp_Row = Excel_Data.NewRow();
            string Sub_Memo = "";
            string Memo = "";
            StringPublicFun String_Fun = new StringPublicFun();

            // Grouping only notices changes between consecutive rows, so source rows must arrive
            // ordered by year and then by SubCatCode; a code that reappears later produces a
            // second subtotal row.
            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                Sub_Memo = "";
                Memo = "";
                
                //撈年度，大的分類，中的分類，組室名稱
                //假如年度為空或是不同的話
                if (Year == "" || Year != Data.Rows[i]["年度"].ToString())
                {
                    // A year change adds the year total row and stores the finished previous
                    // year's sum under its row position. It also resets Code and Name, so the next
                    // row always opens a new subtotal.
                    Year = Data.Rows[i]["年度"].ToString();
                    Tmp_Row = Excel_Data.NewRow();
                    Tmp_Row["SubCatName"] = Year + "年度";
                    Tmp_Row["補捐獎助計畫名稱"] = "合計";
                    Excel_Data.Rows.Add(Tmp_Row);
                    Index++;
                    // The value added here is a placeholder, replaced when the next year starts or
                    // after the loop; on the first year Index and Need_Update_Index_T are both 0,
                    // so the check below overwrites the entry just added.
                    T_Group_Sum_Money.Add(Index, Sp_Sum);
                    if (T_Group_Sum_Money.ContainsKey(Need_Update_Index_T))
                    {
                        T_Group_Sum_Money[Need_Update_Index_T] = Fun.Update_Data(Sp_Sum);
                    }
                    Need_Update_Index_T = Index;
                    Sp_Sum = Fun.Reset_Data(Sp_Sum);
                    Name = "";
                    Code = "";
                }
                Level = Data.Rows[i]["SubCatLevel"].ToString();
                Sub_Memo = Data.Rows[i]["動支編號"].ToString();
                //小計
                if (Code == "" || Code != Data.Rows[i]["SubCatCode"].ToString())
                {
                    // Subtotal rows first copy the current source row's money values;
                    // Update_AllData later overwrites them with the sums gathered in
                    // S_Group_Sum_Money.
                    Code = Data.Rows[i]["SubCatCode"].ToString();
                    Name = "";
                    Tmp_Row = Excel_Data.NewRow();
                    Tmp_Row["SubCatName"] = Data.Rows[i]["SubCatName"].ToString();
                    Tmp_Row["補捐獎助計畫名稱"] = "小計";
                    Tmp_Row["已撥數"] = Data.Rows[i]["已撥數"].ToString();
                    Tmp_Row["未撥數"] = Data.Rows[i]["未撥數"].ToString();
                    Tmp_Row["合計"] = Data.Rows[i]["合計"].ToString();
                    switch (Level)
                    {
                        case "1":
                            break;
                        case "2":
                            break;
                        case "3":
                            break;
                        default:
                            break;
                    }
                    Index++;
                    // As with years, the previous subcategory's sum is stored under its row
                    // position when the next one starts; the first subcategory finds no entry at
                    // 0, because row 0 is always the year row.
                    S_Group_Sum_Money.Add(Index, Sub_Sum);
                    if (S_Group_Sum_Money.ContainsKey(Need_Update_Index_S))
                    {
                        S_Group_Sum_Money[Need_Update_Index_S] = Fun.Update_Data(Sub_Sum);
                    }
                    Sub_Sum = Fun.Reset_Data(Sub_Sum);
                    Need_Update_Index_S = Index;
                    Excel_Data.Rows.Add(Tmp_Row);
                }
                //判斷大於0(不顯示單位計畫)
                if (Sub_Memo != "")
                {
                    //組織名稱
                    //假如為分配預算
                    if (Name == "")
                    {
                        // Only source rows with a 動支編號 become detail rows and add to the sums;
                        // rows without one contribute only the year and subtotal rows above.
                        Name = Data.Rows[i]["受補捐獎助單位名稱"].ToString();
                    }
                    //假如單位名稱不一樣，則需要分別統計
                    if (Name != Data.Rows[i]["受補捐獎助單位名稱"].ToString())
                    {
                        Name = Data.Rows[i]["受補捐獎助單位名稱"].ToString();
                    }
                    Tmp_Row = Excel_Data.NewRow();
                    Tmp_Row["縣市"] = Data.Rows[i]["縣市"].ToString();
                    Tmp_Row["SubCatName"] = Data.Rows[i]["受補捐獎助單位名稱"].ToString();
                    Tmp_Row["補捐獎助計畫名稱"] = Data.Rows[i]["補捐獎助計畫名稱"].ToString();
                    Tmp_Row["動支編號"] = Data.Rows[i]["動支編號"].ToString();
                    Tmp_Row["組室"] = Data.Rows[i]["組室"].ToString();
                    Tmp_Row["承辦人"] = Data.Rows[i]["承辦人"].ToString();
                    // The account cell stacks three source names on separate lines.
                    Tmp_Row["列支科目名稱"] = Data.Rows[i]["列支科目名稱"].ToString() + "\r\n" + Data.Rows[i]["分支計畫名稱"].ToString() + "\r\n" + Data.Rows[i]["用途別名稱"].ToString();
                    Tmp_Row["預算數"] = Data.Rows[i]["預算數"].ToString();
                    Tmp_Row["已撥數"] = Data.Rows[i]["已撥數"].ToString();
                    Tmp_Row["未撥數"] = Data.Rows[i]["未撥數"].ToString();
                    Tmp_Row["合計"] = Data.Rows[i]["合計"].ToString();
                    Tmp_Row["預決算比較增減數"] = Data.Rows[i]["預決算比較增減數"].ToString();
                    Tmp_Row["計畫執行情形Y"] = Data.Rows[i]["計畫執行情形Y"].ToString();
                    Tmp_Row["計畫執行情形N"] = Data.Rows[i]["計畫執行情形N"].ToString();
                    Tmp_Row["是否納入受補助單位預算Y"] = Data.Rows[i]["是否納入受補助單位預算Y"].ToString();
                    Tmp_Row["是否納入受補助單位預算N"] = Data.Rows[i]["是否納入受補助單位預算N"].ToString();
                    Tmp_Row["計畫完成結餘款_金額"] = Data.Rows[i]["計畫完成結餘款_金額"].ToString();
                    // Convert_Date expects a slash-separated Gregorian date and returns a compact
                    // ROC date.
                    Tmp_Row["收回繳庫日期"] = Convert_Date(Data.Rows[i]["收回繳庫日期"].ToString());
                    Tmp_Row["是否派員就地抽查Y"] = Data.Rows[i]["是否派員就地抽查Y"].ToString();
                    Tmp_Row["是否派員就地抽查N"] = Data.Rows[i]["是否派員就地抽查N"].ToString();
                    //將日期的資料做轉換
                    string[] Items = DBConvert.ToConvert<string>(Data.Rows[i]["日期"], "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    Tmp_Row["日期"] = String_Fun.inPairsString(Items, 2, "、");
                    //將傳票號碼做相關的轉換
                    Items = DBConvert.ToConvert<string>(Data.Rows[i]["傳票號碼"], "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    Tmp_Row["傳票號碼"] = String_Fun.inPairsString(Items, 2, "、");
                    Tmp_Row["沖轉號碼"] = Data.Rows[i]["沖轉號碼"].ToString();
                    Tmp_Row["是否派員就地抽查檔案上傳附件代碼"] = Data.Rows[i]["是否派員就地抽查檔案上傳附件代碼"].ToString();
                    //備註
                    //備註的處理(若該欄有寫任意備註的話)
                    //還需要傳日期，單位來做
                    //備註
                    List<string> memo_bind = new List<string>();
                    // The two remarks are joined with commas, then Get_Filter_Memo removes
                    // duplicates and sorts, giving a "、"-separated code list that Mapping_Memo
                    // later swaps for note labels.
                    memo_bind.Add(Data.Rows[i]["是否納入受補助單位預算選否之備註"].ToString());
                    memo_bind.Add(Data.Rows[i]["是否派員就地抽查選否之備註"].ToString());
                    Memo = Set_Memo(memo_bind);
                    Tmp_Row["備註"] = Get_Filter_Memo(Memo);
                    //假如計畫未完成也要有備註
                    string Fail_memo = Data.Rows[i]["計畫未完成原因"].ToString();
                    // The unfinished reason is filtered the same way for its own cell, and it is
                    // also appended to Memo, so its codes enter the footnote set as well.
                    Tmp_Row["計畫未完成原因"] = Get_Filter_Memo(Fail_memo);
                    if (Fail_memo != "")
                    {
                        Memo = Memo + "," + Fail_memo;
                    }
                    //整個報表的備註蒐集
                    all_memo = Add_Memo(all_memo, Memo);

                    //假如附件件代碼不為空的話，就修改成附件的Table，之後去抓入資料庫
                    string file_code = Data.Rows[i]["是否派員就地抽查檔案上傳附件代碼"].ToString();
                    // Each attachment code is collected once; GetFile and GetGridData query only
                    // these codes.
                    if (file_code != "")
                    {
                        if (!all_file.ContainsKey(file_code))
                        {
                            all_file.Add(file_code, file_code);
                        }
                    }
                    // Index goes up before the row is added, keeping it equal to the new row's
                    // position.
                    Index++;
                    Excel_Data.Rows.Add(Tmp_Row);
                    //累計自己
                    List<string> Sum_Data = new List<string>();
                    // These five values must follow the order of Money_field and Update_AllData.
                    Sum_Data.Add(Data.Rows[i]["已撥數"].ToString());
                    Sum_Data.Add(Data.Rows[i]["未撥數"].ToString());
                    Sum_Data.Add(Data.Rows[i]["合計"].ToString());
                    Sum_Data.Add(Data.Rows[i]["預算數"].ToString());
                    Sum_Data.Add(Data.Rows[i]["預決算比較增減數"].ToString());
                    //把資料的已撥數，未撥書，合計，預算，預決算比較增減累計到所屬的中類
                    Tmp_Sum = Fun.Sum_Data(Tmp_Sum,Sum_Data);
                    // Sp_Sum and Sub_Sum feed the year and subtotal rows.
                    Sp_Sum = Fun.Sum_Data(Sp_Sum,Sum_Data);
                    Sub_Sum = Fun.Sum_Data(Sub_Sum,Sum_Data);
                    Tmp_Sp_Sum = Fun.Sum_Data(Tmp_Sp_Sum, Sum_Data);
                    //偶爾要再變更數字，故需要記錄位置
                    if (!Sp_Sum_Money_Index.ContainsKey(Name))
                    {
                        Sp_Sum_Money_Index.Add(Name, Index);
                    }
                    else
                    {
                        Sp_Sum_Money_Index[Name] = Index;
                    }                    
                }
            }
            // The last year and last subcategory never meet a following change, so their sums are
            // stored here; the checks skip this when no rows were read. Example: year 112 with
            // subcategory A (two details) and B (one) gives rows 0 year, 1 A subtotal, 2–3
            // details, 4 B subtotal, 5 detail; S gets keys 1 and 4, T gets key 0.
            if (T_Group_Sum_Money.Keys.Count > 0)
            {
                //資料的回寫修正
                T_Group_Sum_Money[Need_Update_Index_T] = Sp_Sum;
            }
            if (S_Group_Sum_Money.Keys.Count > 0)
            {
                S_Group_Sum_Money[Need_Update_Index_S] = Sub_Sum;
            }
            //修改大中類的資料表
            Excel_Data = Update_AllData(Excel_Data, T_Group_Sum_Money);
            Excel_Data = Update_AllData(Excel_Data, S_Group_Sum_Money);
            return Excel_Data;
        }
        /// <summary>
        /// 給值，回寫大中類的資料
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private DataTable Update_AllData(DataTable dt, Dictionary<int, List<double>> Data)
        {
            // Each key is an Excel_Data row position and each list holds the five sums in
            // Money_field order; a key beyond the table's rows would throw.
            foreach (var item in Data)
            {
                dt.Rows[item.Key]["已撥數"] = item.Value[0];
                dt.Rows[item.Key]["未撥數"] = item.Value[1];
                dt.Rows[item.Key]["合計"] = item.Value[2];                
                dt.Rows[item.Key]["預算數"] = item.Value[3];
                dt.Rows[item.Key]["預決算比較增減數"] = item.Value[4];
            }
            return dt;
        }
        /// <summary>
        /// 修改成自已設定的數字進去
        /// </summary>
        /// <param name="row"></param>
        /// <param name="Money_list"></param>
        /// <returns></returns>
        private DataRow Update_Sum_Data(DataRow row, List<double> Money_list)
        {
            row["已撥數"] = Money_list[0];
            row["未撥數"] = Money_list[1];
            row["合計"] = Money_list[2];
            row["預算數"] = Money_list[3];
            row["預決算比較增減數"] = Money_list[4];
            return row;
            
        }
        /// <summary>
        /// 處理內容的備註
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private DataTable Mapping_Memo(DataTable Data)
        {
            //取得附件的對照表，用於附件和備註的註釋
            List<string> file_table = new List<string>();
            // File codes are listed in the order GetFile returns them; an attachment's label
            // number is its position in that list plus one.
            if (all_file.Count > 0)
            {
                DataTable file_data = GetFile();
                if (file_data.Rows.Count > 0)
                {
                    for (int i = 0; i <= file_data.Rows.Count - 1; i++)
                    {
                        file_table.Add(file_data.Rows[i]["fimPK"].ToString());
                    }
                }
            }
            int attach_num = 0;//附件的編號

            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                // Every row passes through Convert_Memo, including year and subtotal rows with an
                // empty 備註; codes missing from memo_mapping are dropped.
                string Memo = Data.Rows[i]["備註"].ToString();
                Data.Rows[i]["備註"] = Convert_Memo(Memo, memo_mapping);
                //附件
                string exist_file = Data.Rows[i]["是否派員就地抽查檔案上傳附件代碼"].ToString();
                string attach_memo = "";
                if (exist_file != "")
                {

                    // Index is the first match and Multi_File holds every entry with the same
                    // code, so labels run consecutively from that position. Example: file_table
                    // [A, B, B] and code B give Index 1 and two matches, so "附件2、附件3"; a code not
                    // in the list gives no label.
                    int Index = file_table.FindIndex(code => code == exist_file);
                    List<string> Multi_File = file_table.FindAll(code => code == exist_file);
                    for (int j = 0; j <= Multi_File.Count - 1; j++)
                    {
                        attach_memo += "附件" + (Index + 1 + j).ToString();
                        if(j != Multi_File.Count - 1)
                        {
                            attach_memo += "、";
                        }
                    }
                  }
                    //假如為有的話
                if (Data.Rows[i]["備註"].ToString() != "")
                {
                    if (attach_memo != "")
                    {
                        // A "、" separates attachment labels from note labels only when both exist.
                        Data.Rows[i]["備註"] +=  "、"+ attach_memo;
                    }
                }
                else
                {
                    Data.Rows[i]["備註"] +=   attach_memo;
                }
                //修改的備註
                string Fail_memo = Data.Rows[i]["計畫未完成原因"].ToString();                
                // The unfinished-reason cell is also turned into note labels, but it gets no
                // attachment labels.
                Data.Rows[i]["計畫未完成原因"] = Convert_Memo(Fail_memo, memo_mapping);
            }
            return Data;
        }
        /// <summary>
        /// 將所有的備註作轉換
        /// </summary>
        /// <param name="memo"></param>
        /// <param name="mapping_Data"></param>
        /// <returns></returns>
        private string Convert_Memo(String memo, Dictionary<string, string> mapping_Data)
        {
            // Splits a "、"-separated code list, keeps only codes that have a mapping, and rejoins
            // their labels with "、". Example: "X、Y" with only X mapped to 註1 gives "註1"; an empty
            // memo gives an empty string.
            string CHANGE_MEMO = "";
            List<string> NEW_MEMO = new List<string>();
            //分割成String[]
            string[] tmp_memo = memo.Split(new char[] { '、' });
            foreach (string item in tmp_memo)
            {
                if (mapping_Data.ContainsKey(item))
                {
                    NEW_MEMO.Add(mapping_Data[item]);
                }
            }
            //無空值的備註
            int NEW_MEMO_LEN = 0;
            foreach (string item in NEW_MEMO)
            {
                NEW_MEMO_LEN ++;
                CHANGE_MEMO += item;
                if (NEW_MEMO_LEN != NEW_MEMO.Count)
                {
                    CHANGE_MEMO +="、";
                }
            }
            return CHANGE_MEMO;
        
        }
        /// <summary>
        /// 整理出現在備註的值
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string Set_Memo(List<string> data)
        {
            // Joins non-empty entries with commas, e.g. ["a", "b"] gives "a,b" and ["", "b"] gives
            // "b".
            string Set_Memo = "";
            for (int i = 0; i <= data.Count - 1; i++)
            {
                if (data[i] != "")
                {
                    Set_Memo += data[i];
                    if (i != data.Count - 1)
                    {
                        Set_Memo += ",";
                    }
                }
            }
            return Set_Memo;
        }
        /// <summary>
        /// 去除重複的備註項目
        /// </summary>
        /// <param name="memo"></param>
        /// <returns></returns>
        private string Get_Filter_Memo(String memo){
            //目標是讓其去除重複的部分

            Dictionary<string, string> Memo_dict = new Dictionary<string, string>();
            string tmp_value = "";
            // Keying a dictionary by each comma-separated part keeps one copy of each code; the
            // kept codes are sorted and joined with "、", so "b,a,b" becomes "a、b".
            string[] Tmp_Memo = memo.Split(new char[] { ',' });
            foreach(string item in Tmp_Memo)
            {
                if (!Memo_dict.ContainsKey(item))
                {
                    Memo_dict.Add(item, item);
                }
            }
            int count = 0;
            // The sort uses OrderBy's default string comparison.
            var query = Memo_dict.OrderBy(pair => pair.Value);

            foreach (KeyValuePair<string, string> pair in query)
            {
                count++;
                tmp_value += pair.Key;
                if (count != Memo_dict.Count)
                {
                    tmp_value += "、";
                }
            }
            return tmp_value;
        }
        /// <summary>
        /// 新增新的備註裡面
        /// </summary>
        /// <param name="Now_Memo"></param>
        /// <param name="memo"></param>
        private Dictionary<string, string> Add_Memo(Dictionary<string, string> Now_Memo, string memo)
        {
            //本來的備註
            //現在的備註
            string[] Now_Memo_Code = memo.Split(new char[] { ',' });
            // The passed dictionary is changed in place and returned, so all_memo ends up holding
            // the union of every detail row's codes.
            foreach (string item in Now_Memo_Code)
            {
                if (!Now_Memo.ContainsKey(item))
                {
                    Now_Memo.Add(item, item);
                }
            }
            return Now_Memo;
        }
        /// <summary>
        /// 民國年處理
        /// </summary>
        /// <param name="db_date"></param>
        /// <returns></returns>
        private string Convert_Date(string db_date)
        {
            
            string Date = "";
            // A non-empty value needs at least two '/' separators, or indexing the parts throws.
            // The year part becomes an ROC year and the parts are joined without separators:
            // "2023/05/10" gives "1120510".
            if (db_date != "")
            {
                string[] date_limit = db_date.Split(new char[] { '/' });
                Date = (StrFun.atoi(date_limit[0]) - 1911).ToString() + date_limit[1] + date_limit[2];
            }
            else
            {
                Date = "";
            }
            return Date;
        }

        //匯出封面
        protected void btnCover_Click(object sender, EventArgs e)
        {
            // The cover ignores the date boxes and filters and always states January 1 to December
            // 31 of the session year; the heading uses BaseBiz.WNumToCNum's form of the year
            // number.
            int tsbYear = StrFun.atoi(Session["default_Year"].ToString());
            //搜尋條件
            SearchValue = GetSearchData();
            DataTable DataResult = new DataTable();

            DataResult.Columns.Add("DataYear");
            DataResult.Columns.Add("DataDate");
            DataResult.Columns.Add("ReportName");
            DataRow row = DataResult.NewRow();
            row["DataYear"] = BaseBiz.WNumToCNum(tsbYear) + "年度";
            row["DataDate"] = "〈" + tsbYear.ToString() + "年01月01日至" + tsbYear.ToString() + "年12月31日〉";
            row["ReportName"] = "補、捐(獎)助其他政府機關或團體私人經費報告表";
            DataResult.Rows.Add(row);
           

            // The cover is sent without the download-token cookie that the report export adds.
            ShowExcelObj.ShowExcel(DataResult, "Cover.xls");
        }
    }
}
