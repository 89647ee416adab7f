/*
 * Builds the commissioned-project expense report as an Excel download, a grid of attachment links,
 * or a one-row cover sheet. On the first request the dropdowns and a year-to-date range are
 * filled. btnExport_Click fetches rows, and Export_Report_Data reshapes them with year, subject
 * and plan total rows while gathering memo pieces into all_memo and attachment codes into
 * all_file. GetRemark then turns all_memo into numbered footnotes and fills memo_mapping, which
 * Mapping_Memo uses to rewrite each row's memo. The dictionaries are instance fields, so they
 * start empty on each request's new page instance.
 */
using System;
using System.Collections.Generic;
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


namespace UI.tsbReports.Web.FrmtsbReport01
{
    public partial class Default : Core.BaseForm.basePage
    {
        //記錄所有的備註
        Dictionary<string, string> all_memo = new Dictionary<string, string>();

        //備註的對照表
        Dictionary<string, string> memo_mapping = new Dictionary<string, string>();

        //記錄所有的檔案
        Dictionary<string, string> all_file = new Dictionary<string, string>();

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Controls are filled only on the first request, so postbacks keep the user's
                // selections.
                BindControlsData();
                this.txtStartDate.Text = DefYear + "/01/01";//起始的日期



                // DefYear is compared after adding 1911, so it holds a Republic of China year; in
                // the current year the end date is today in that calendar, otherwise
                // DefYear/12/31.
                if (DateTime.Now.Year == DefYear + 1911)
                    this.txtEndDate.Text = DBConvert.ToRocDate(DateTime.Now, "yyyy/MM/dd");//截止的日期
                else
                    this.txtEndDate.Text = DefYear + "/12/31";//截止的日期
            }
        }

        private void BindControlsData()
        {
            this.ddltsbPlanCode.DataSource = new ShareController.Controller.PlanCodeController().GetListBycodCodeVer(this.DefYear, false, false, 3, false, false);
            this.ddltsbPlanCode.DataBind();
            this.ddltsbOutlayCode.DataSource = new ShareController.Controller.OutlayCodeController().GetListByOutlayCode(this.DefYear, "0251", false, false, 3);//0251社會福利支出
            this.ddltsbOutlayCode.DataBind();

            // One department list serves both the budget-unit and the marking-unit dropdowns.
            ShareController.Controller.DepartNameController departController = new ShareController.Controller.DepartNameController();
            List<ListItem> list = departController.GetAllList(false);//組室
            this.ddltsbBgtUnitNo.DataSource = list;
            this.ddltsbBgtUnitNo.DataBind();
            this.ddltsbMarkUnitNo.DataSource = list;
            this.ddltsbMarkUnitNo.DataBind();

            //是否可以進行網路申請
            ddltsbPassFlag.Items.Clear();
            // The first item carries an empty value, and the default selection is 是 with value 1.
            ddltsbPassFlag.Items.Add(new ListItem("...............", ""));
            ddltsbPassFlag.Items.Add(new ListItem("是", "1"));
            ddltsbPassFlag.Items.Add(new ListItem("否", "0"));
            ddltsbPassFlag.SelectedValue = "1";  //預設值
        }

        //接收從BtnExport_Click過來的事件，以做區隔要做的動作(ex:匯出的話就按下去匯出 預覽的話就按下去預覽)
        protected void btnExport_Click(object sender, EventArgs e)
        {
            // SearchValue is cleared first so no earlier criteria remain, then refilled from
            // pnlSearch with DefYear as the extra argument.
            SearchValue.Clear();
            DataFunc.SetSearchValue(SearchValue, pnlSearch, this.DefYear.ToString());//為了Export的條件查詢
            string passFlag = this.ddltsbPassFlag.SelectedItem.Value;
            // The query start is moved back five years from the entered start; a start that
            // converts to 2023-01-01 is sent as 2018-01-01. ToDate returns a nullable, and .Value
            // throws when it holds nothing.
            string start_date = DBConvert.ToADDate(DBConvert.ToDate(this.txtStartDate.Text).Value.AddYears(-5)); //ACTS 5 YEAR
            string end_date = DBConvert.ToADDate(DBConvert.ToDate(this.txtEndDate.Text));
            
            DataTable dt = GetReport_Data(this.DefYear, start_date, end_date, passFlag);  //先取出要填入excel的資料
            string fileName = "tsbReport01";  //匯出檔名
            // FootMemo and DataDate are extra columns filled only on the first row: the footnote
            // text and the year caption.
            DataColumn c=new DataColumn();
            c.ColumnName="FootMemo";
            DataColumn c2 = new DataColumn();
            c2.ColumnName = "DataDate";
            //代表有抓到需要的資料
            DataTable export_dt=new DataTable();
            if (dt.Rows.Count > 0)
            {
                //轉換成要填進Excel的DataTable
                export_dt = Export_Report_Data(dt);

                // GetRemark must come after Export_Report_Data, because it reads the all_memo
                // entries that Export_Report_Data collected.
                DataTable remark_dt=GetRemark(this.DefYear);
                export_dt.Columns.Add(c);
                export_dt.Columns.Add(c2);
                if (remark_dt.Rows.Count > 0)
                {
                    // Row 0 is the first year total row, so the whole footnote block sits on the
                    // table's first line.
                    export_dt.Rows[0]["FootMemo"] = remark_dt.Rows[0]["備註"];
                }
                else
                {
                    export_dt.Rows[0]["FootMemo"] = "";
                }

                // Mapping_Memo runs after GetRemark because it needs the memo_mapping that
                // GetRemark fills.
                export_dt = Mapping_Memo(export_dt);//把註解做Mapping
                export_dt.Rows[0]["DataDate"] = "中華民國" + this.DefYear.ToString() + "年度";
            }
            else
            {
                // With no data, the export still has one row that carries only the year caption,
                // and the grid is cleared.
                export_dt.Columns.Add(c);
                export_dt.Columns.Add(c2);
                DataRow row = export_dt.NewRow();
                export_dt.Rows.Add(row);
                export_dt.Rows[0]["DataDate"] = "中華民國" + this.DefYear.ToString() + "年度";
                BindGridData(null);
            }

            //抓出是哪個按鈕事件
            Button btn = sender as Button;
            // The handler branches on the sender's ID: btnExport streams the Excel file, and any
            // other button wired here binds the attachment grid. The grid path reads all_file,
            // which only Export_Report_Data fills, so attachments appear only when the query
            // returned rows.
            if (btn.ID == "btnExport")
            {
                //把Token放到Cookie
                Response.AppendCookie(new HttpCookie("hdfDownloadToken", hdfDownloadToken.Value));
                ShowExcelObj.ShowExcel(export_dt, fileName + ".xls");
            }
            else
            {
                DataTable grid_dt = GetGridData();
                BindGridData(grid_dt);
            }   
        }

        //要從DB抓出匯出的資料
        private DataTable GetReport_Data(int tsbYear, string startDate, string endDate, string passFlag)
        {
            tsbReport01 myObj = new tsbReport01();
            return myObj.SelectData(SearchValue, tsbYear, startDate, endDate, passFlag);
        }

        //要從DB抓出備註的資料
        private DataTable GetRemark(int tsbYear)
        {
            // Returns a one-column table. When all_memo is non-empty it holds one row whose 備註
            // text lists each memo record as 註1：name, 註2：name and so on, separated by CRLF. Each
            // record's tsbAliasNo is mapped to its 註N label, with the first occurrence kept; for
            // example, the third record's alias maps to 註3. When all_memo is empty the table has
            // no rows, and the caller writes an empty FootMemo.
            DataTable remark_dt = new DataTable();
            DataColumn c = new DataColumn();
            c.ColumnName = "備註";
            remark_dt.Columns.Add(c);
            tsbReport01 myObj = new tsbReport01();
            if (all_memo.Count > 0)
            {
                //製作篩出備註的sql
                string front_sql=myObj.Get_Memo_Sql(all_memo);
                DataTable myNewDt = myObj.SelectMemoData(front_sql, tsbYear);
                DataRow row = remark_dt.NewRow();
                for (int i = 0; i <= myNewDt.Rows.Count - 1; i++)
                {
                    string No = (i + 1).ToString();
                    row["備註"] += "註" + No + "：" + myNewDt.Rows[i]["tsbMemoName"].ToString();
                    row["備註"] += "\r\n";
                    if (!memo_mapping.ContainsKey(myNewDt.Rows[i]["tsbAliasNo"].ToString()))
                    {
                        memo_mapping.Add(myNewDt.Rows[i]["tsbAliasNo"].ToString(), "註" + No);
                    }             
                    
                }
                remark_dt.Rows.Add(row);             
            }
            return remark_dt;
        }

        //取得所有的附件
        private DataTable GetFile()
        {
            // Looks up attachment records for the codes in all_file. When no codes were collected,
            // a table with no columns is returned, so Mapping_Memo checks all_file before reading
            // fimPK.
            DataTable file_dt = new DataTable();
            tsbReport01 myObj = new tsbReport01();
            if (all_file.Count > 0)
            {
                //製作篩出附件的sql
                string front_sql = myObj.Get_File_Sql(all_file);
                file_dt = myObj.SelectFileData(front_sql);
            }
            return file_dt;
        }

        //取得所有附件用來設定連結
        private DataTable GetGridData()
        {
            // Does the same all_file lookup as GetFile, but through Show_File_Sql and
            // SelectShowFileData with two fixed relative-URL fragments. Without codes the grid
            // gets an empty table.
            DataTable file_show_dt = new DataTable();
            tsbReport01 myObj = new tsbReport01();
            if (all_file.Count > 0)
            {
                //製作篩出附件的sql
                string front_sql = myObj.Show_File_Sql(all_file);
                file_show_dt = myObj.SelectShowFileData(front_sql, "../../FUMS/Kernel/filex/?v=", "&s=R&k=");
            }
            return file_show_dt;
        }

        public void BindGridData(DataTable dt)
        {
            this.GridView1.DataSource = dt;
            this.GridView1.DataBind();
        }

        //取出匯出報表的資料
        private DataTable Export_Report_Data(DataTable Data)
        {
            // Columns are created in temp_bind order, which fixes the export's column order;
            // ColorVal is never filled here.
            DataTable export_dt = new DataTable();

            //先準備好我要的報表欄位
            List<string> temp_bind = new List<string>()
            { "縣市","年度","接受委託單位或個人名稱","動支編號","組室","承辦人","委託辦理事項","主持人","合約金額","訂約日期","預定完成時間","實際完成時間","計畫執行期間","科目","實現數","應付數","保留數","合計","按政府採購法辦理Y","按政府採購法辦理N","行政及政策類","科學及技術類","其他委託事項","報告Y","報告N","評審Y","評審N","存參","納入計畫實施","其他","是否派員就地抽查Y","是否派員就地抽查N","備註","日期","傳票號碼","沖轉號碼","是否派員就地抽查檔案上傳附件代碼","ColorVal"};
            for (int j = 0; j <= temp_bind.Count - 1; j++)
            {
                DataColumn c = new DataColumn();
                c.ColumnName = temp_bind[j];
                export_dt.Columns.Add(c);
            }

            //記錄那四個欄位需要小計
            List<string> count_temp = new List<string>()
            {
                "合約金額", "實現數", "保留數", "合計"
            };

            // count_temp fixes the slot order of every total list: 0 contract amount, 1 實現數, 2
            // 保留數, 3 合計. Update_AllData reads slots 1 to 3 by position.
            ReportFun fun = new ReportFun();

            //記錄分支計畫
            string ProgramName = "";
            //記錄科目
            string SeriesName = "";
            //記錄年度列別 (因為知道撈出來的資料是用年度列別去order by)
            string YearKind = "";

            //用來記錄要加總的值
            //全部資料的累計加總
            List<double> now_count = fun.Init_Data(count_temp);

            //代表某一個科目總和
            List<double> Series_count = fun.Init_Data(count_temp);

            //某一個分支計畫開始累計加總
            List<double> Program_count = fun.Init_Data(count_temp);

            //代表某一年合計
            List<double> YearKind_count = fun.Init_Data(count_temp);

            //記錄要插入加總列的索引、用來等等確認插在哪裡
            int plus_index = -1;

            //表示每科目按年度總合的索引
            int Series_index = 0;

            //表示每分支計畫按年度總合的索引
            int Program_index = 0;

            //表示每年總合的索引
            int YearKind_index = 0;


            //要進行結算的List，當抓到此list要做結算時，把當時的index記下來。
            //透過Dictionary把index紀錄下來，以等到整份表格資料準備好時，再做小計的更新
            //求合計
            Dictionary<int, List<double>> YearKind_Sum = new Dictionary<int, List<double>>();

            //求出小計
            Dictionary<int, List<double>> Series_Sum = new Dictionary<int, List<double>>();

            //求出計畫
            Dictionary<int, List<double>> Program_Sum = new Dictionary<int, List<double>>();

            DataRow row = export_dt.NewRow();

            //記錄有沒有合約金額
            string plan_money = "";

            // Groups are found by comparing each row with the previous one, so Data must arrive
            // sorted by year, then subject, then branch plan. Each new group gets a header row
            // before its details, keyed by row index, and totals are written by index after the
            // loop. Rows (Y1,S1,P1),(Y1,S1,P2),(Y2,S1,P1) give: 0 Y1 total, 1 S1, 2 P1, 3 detail,
            // 4 P2, 5 detail, 6 Y2 total, 7 S1, 8 P1, 9 detail. Index 0 receives the totals of
            // rows 3 and 5, and index 6 those of row 9.
            for (int i = 0; i <= Data.Rows.Count-1; i++)
            {
                plan_money = "";
                //判斷是否遇到了年度結算的時段 (利用先按年度 其次用科目排列的方式來處理)
                if (YearKind == "" || YearKind != Data.Rows[i]["用途別年度"].ToString()) //設定年份
                {
                    YearKind = Data.Rows[i]["用途別年度"].ToString();
                    row = export_dt.NewRow();
                    row["年度"] = YearKind;
                    row["接受委託單位或個人名稱"] = "合計";
                    row["科目"] = YearKind + "年度";
                    export_dt.Rows.Add(row);
                    // plus_index always equals the index of the last row added, so it can serve as
                    // the header's key.
                    plus_index += 1;

                    // On a year change, the finished year's running totals are stored under its
                    // header index (YearKind_index). The index then moves to the new header and
                    // the running totals restart. On the first header both keys are 0.
                    YearKind_Sum.Add(plus_index, YearKind_count);
                    if (YearKind_Sum.ContainsKey(YearKind_index))
                    {
                        YearKind_Sum[YearKind_index] = fun.Update_Data(YearKind_count);
                    }
                    YearKind_index = plus_index;
                    YearKind_count = fun.Reset_Data(YearKind_count);
                    // Clearing both names forces a subject header and a plan header under every
                    // new year, even when the names repeat.
                    SeriesName = "";
                    ProgramName = "";
                }


                // A subject change alone does not clear ProgramName, so a plan header follows only
                // if the plan name also differs from the previous row.
                if (SeriesName == "" || SeriesName != Data.Rows[i]["科目"].ToString()) //設定科目
                {
                    SeriesName = Data.Rows[i]["科目"].ToString();
                    row = export_dt.NewRow();
                    row["年度"] = YearKind;
                    row["接受委託單位或個人名稱"] = "小計";
                    row["科目"] = SeriesName;
                    export_dt.Rows.Add(row);
                    plus_index += 1;

                    Series_Sum.Add(plus_index, Series_count);
                    if (Series_Sum.ContainsKey(Series_index))
                    {
                        Series_Sum[Series_index] = fun.Update_Data(Series_count);
                    }
                    Series_index = plus_index;
                    Series_count = fun.Reset_Data(Series_count);
                }

                if (ProgramName == "" || ProgramName != Data.Rows[i]["分支計畫名稱"].ToString()) //設定分支計畫
                {
                    ProgramName = Data.Rows[i]["分支計畫名稱"].ToString();
                    row = export_dt.NewRow();
                    row["接受委託單位或個人名稱"] = "小計";
                    row["科目"] = ProgramName;
                    export_dt.Rows.Add(row);
                    plus_index += 1;

                    Program_Sum.Add(plus_index, Program_count);
                    if (Program_Sum.ContainsKey(Program_index))
                    {
                        Program_Sum[Program_index] = fun.Update_Data(Program_count);
                    }
                    Program_index = plus_index;
                    Program_count = fun.Reset_Data(Program_count);
                }

                //抓一般的資料
                row = export_dt.NewRow();
                row["縣市"] = Data.Rows[i]["縣市"].ToString();
                row["年度"] = Data.Rows[i]["用途別年度"].ToString();
                row["接受委託單位或個人名稱"] = Data.Rows[i]["接受委託單位或個人名稱"].ToString();
                row["動支編號"] = Data.Rows[i]["動支編號"].ToString();
                row["組室"] = Data.Rows[i]["組室"].ToString();
                row["承辦人"] = Data.Rows[i]["承辦人"].ToString();
                row["委託辦理事項"] = Data.Rows[i]["委託辦理事項"].ToString();
                row["主持人"] = Data.Rows[i]["主持人"].ToString();

                // A 無合約金額 value of 1 shows 無簽約 in place of the amount, blanks the contract date,
                // and adds 0 to the contract-amount totals.
                plan_money = Data.Rows[i]["無合約金額"].ToString();
                if (plan_money == "1")
                {
                    row["合約金額"] = "無簽約";
                }
                else
                {
                    row["合約金額"] = Data.Rows[i]["合約金額"].ToString();
                }

                if (plan_money == "1")
                {
                    row["訂約日期"] = "";
                }
                else
                {
                    row["訂約日期"] = Convert_Date(Data.Rows[i]["訂約日期"].ToString());
                }

                row["預定完成時間"] = Convert_Date(Data.Rows[i]["預定完成時間"].ToString());
                row["實際完成時間"] = Convert_Date(Data.Rows[i]["實際完成時間"].ToString());
                row["計畫執行期間"] = Data.Rows[i]["計畫執行期間"].ToString();
                row["科目"] = Data.Rows[i]["用途別名稱"].ToString();
                row["實現數"] = Data.Rows[i]["實現數"].ToString();
                row["應付數"] = Data.Rows[i]["應付數"].ToString();
                row["保留數"] = Data.Rows[i]["保留數"].ToString();
                row["合計"] = Data.Rows[i]["合計"].ToString();
                row["按政府採購法辦理Y"] = Data.Rows[i]["按政府採購法辦理Y"].ToString();
                row["按政府採購法辦理N"] = Data.Rows[i]["按政府採購法辦理N"].ToString();
                row["行政及政策類"] = Data.Rows[i]["行政及政策類"].ToString();
                row["科學及技術類"] = Data.Rows[i]["科學及技術類"].ToString();
                row["其他委託事項"] = Data.Rows[i]["其他委託事項"].ToString();
                row["報告Y"] = Data.Rows[i]["報告Y"].ToString();
                row["報告N"] = Data.Rows[i]["報告N"].ToString();
                row["評審Y"] = Data.Rows[i]["評審Y"].ToString();
                row["評審N"] = Data.Rows[i]["評審N"].ToString();
                row["存參"] = Data.Rows[i]["存參"].ToString();
                row["納入計畫實施"] = Data.Rows[i]["納入計畫實施"].ToString();
                row["其他"] = Data.Rows[i]["其他"].ToString();
                row["是否派員就地抽查Y"] = Data.Rows[i]["是否派員就地抽查Y"].ToString();
                row["是否派員就地抽查N"] = Data.Rows[i]["是否派員就地抽查N"].ToString();
                row["是否派員就地抽查檔案上傳附件代碼"] = Data.Rows[i]["是否派員就地抽查檔案上傳附件代碼"].ToString();
                row["日期"] = Data.Rows[i]["日期"].ToString();
                row["傳票號碼"] = Data.Rows[i]["傳票號碼"].ToString();
                row["沖轉號碼"] = Data.Rows[i]["沖轉號碼"].ToString();

                //row["備註"]由以下各欄位串聯而成
                List<string> memo_bind=new List<string>(){Data.Rows[i]["無簽約原因"].ToString(), 
                                                           Data.Rows[i]["訂約日期超過當年度0630者之原因"].ToString(),
                                                           Data.Rows[i]["完成時間若超過當年度1231者之原因"].ToString(),
                                                           Data.Rows[i]["按政府採購法辦理選否之原因"].ToString(),
                                                           Data.Rows[i]["有無報告選無之原因"].ToString(),
                                                           Data.Rows[i]["有無評審選無之原因"].ToString(),
                                                           Data.Rows[i]["委託事項報告處理選存參或其他之原因"].ToString(),
                                                           Data.Rows[i]["是否派員就地抽查選否之備註"].ToString()};

                // The eight reason fields are joined with commas and then deduplicated and sorted
                // for display. The raw pieces also go into all_memo for GetRemark.
                string memo = Set_Memo(memo_bind); //取出備註
                row["備註"] = Get_Filter_Memo(memo); //串連備註
                Add_Memo(all_memo, memo); //記錄所有的註解

                //記錄所有的附件
                string exist_file = Data.Rows[i]["是否派員就地抽查檔案上傳附件代碼"].ToString();
                // Each non-empty attachment code is recorded once in all_file, for use by GetFile
                // and GetGridData.
                if (!string.IsNullOrEmpty(exist_file))
                {
                    if (!all_file.ContainsKey(exist_file))
                    {
                        all_file.Add(exist_file, exist_file);//record the all file
                    }
                }

                plus_index += 1;
                export_dt.Rows.Add(row);

                //把想要的小計資料放入temp_value裡面來算出合計
                List<string> temp_value = new List<string>();
                // Values are added in count_temp's order: contract amount, 實現數, 保留數, 合計. 應付數 is
                // not summed.
                if (plan_money == "1")
                {
                    temp_value.Add("0");
                }
                else
                {
                    temp_value.Add(Data.Rows[i]["合約金額"].ToString());
                }
                
                temp_value.Add(Data.Rows[i]["實現數"].ToString());
                temp_value.Add(Data.Rows[i]["保留數"].ToString());
                temp_value.Add(Data.Rows[i]["合計"].ToString());
                // Every detail row adds to all four running totals at once.
                Series_count = fun.Sum_Data(Series_count, temp_value);
                Program_count = fun.Sum_Data(Program_count, temp_value);
                YearKind_count = fun.Sum_Data(YearKind_count, temp_value);
                now_count = fun.Sum_Data(now_count, temp_value);
            }

            //最後的資料用來把某年度的結算塞進表格裡面，然後用此時的index更新資料，此時表格的所有資料都準備好了。
            if (YearKind_Sum.Keys.Count > 0)
            {
                // The last year, subject and plan never meet a following header, so their running
                // totals are written to their header indices here.
                YearKind_Sum[YearKind_index] = YearKind_count;
            }
            export_dt = Update_AllData(export_dt, YearKind_Sum);

            if (Series_Sum.Keys.Count > 0)
            {
                Series_Sum[Series_index] = Series_count;
            }
            export_dt = Update_AllData(export_dt, Series_Sum);

            if (Program_Sum.Keys.Count > 0)
            {
                Program_Sum[Program_index] = Program_count;
            }
            export_dt = Update_AllData(export_dt, Program_Sum);
            return export_dt;
        }

        //把算出來小計的資料更新到表格中
        private DataTable Update_AllData(DataTable dt, Dictionary<int, List<double>> Data)
        {
            // Writes slots 1 to 3 of each total list to the row whose index is the key, and 0 to
            // 應付數; slot 0, the contract amount, is not written. Keys match rows only because no
            // rows are inserted or removed after the indices are taken.
            foreach (KeyValuePair<int, List<double>> item in Data)
            {
                dt.Rows[item.Key]["實現數"] = item.Value[1];
                dt.Rows[item.Key]["保留數"] = item.Value[2];
                dt.Rows[item.Key]["合計"] = item.Value[3];
                dt.Rows[item.Key]["應付數"] = "0";
            }
            return dt;
        }

        //更新要顯示的小計
        private DataRow Update_Sum_Data(DataRow row, List<double> Money_list)
        {
            // Uses the same mapping as Update_AllData, but for one row, and it also writes slot 0
            // as 合約金額.
            row["合約金額"] = Money_list[0];
            row["實現數"] = Money_list[1];
            row["保留數"] = Money_list[2];
            row["合計"] = Money_list[3];
            row["應付數"] = "0";
            return row;
        }

        //串聯備註
        private string Set_Memo(List<string> data)
        {
            // Skips empty entries and puts a comma after each kept entry unless it is the list's
            // last element. For example, [A, "", B, ""] gives A,B, and [A, "", B] gives A,B.
            string report_memo = "";
            for (int i = 0; i <= data.Count - 1; i++)
            {
                if (!string.IsNullOrEmpty(data[i]))
                {
                    report_memo += data[i];
                    if (i != (data.Count - 1))
                    {
                        report_memo += ",";
                    }
                }
            }
            return report_memo;
        }

        //把註1~註8替換成想要的對照表內容
        private DataTable Mapping_Memo(DataTable Data)
        {
            // file_list keeps fimPK values in the order SelectFileData returns them, and that
            // order numbers the attachments.
            List<string> file_list = new List<string>();
            //判斷是否有抓到附件資料 有的話就算出真正的附件位置是在哪裡
            if (all_file.Count > 0)
            {
                DataTable file_data = GetFile(); 
                if (file_data.Rows.Count > 0)
                {
                    for (int i = 0; i <= file_data.Rows.Count - 1; i++)
                    {
                        file_list.Add(file_data.Rows[i]["fimPK"].ToString());
                    }
                }
            }
            for (int i = 0; i <= Data.Rows.Count - 1; i++)
            {
                string now_memo = Data.Rows[i]["備註"].ToString();
                // After this, 備註 holds only the 註N labels for pieces found in memo_mapping.
                Data.Rows[i]["備註"] = Convert_Memo(now_memo,memo_mapping); //轉換註1~註8

                //取出附件
                string exist_file = Data.Rows[i]["是否派員就地抽查檔案上傳附件代碼"].ToString();
                string attach_memo="";
                if (!string.IsNullOrEmpty(exist_file))
                {
                    // An attachment's label number is its first position plus one, and repeated
                    // codes take consecutive numbers. With file_list [X, Y, Y] and code Y, the
                    // index is 1 with two matches, giving 附件2、附件3. A code absent from file_list
                    // gives no label.
                    int index=file_list.FindIndex(a=> a==exist_file); //找到在附件裡的位置
                    List<string> filter_list=file_list.FindAll(a=> a==exist_file); //如果附件有重複出現的話要算出重複幾次
                    for (int j = 0; j <= filter_list.Count - 1; j++)
                    {
                        attach_memo = attach_memo + "附件"+((index+1)+j).ToString();
                        if(j!=filter_list.Count-1)
                        {
                            attach_memo += "、";
                        }
                    }
                }

                //附件和備註要串聯起來
                if (!string.IsNullOrEmpty(Data.Rows[i]["備註"].ToString()))
                {
                    // The 、 separator is added only when both the note labels and the attachment
                    // labels are non-empty.
                    if (!string.IsNullOrEmpty(attach_memo))
                    {
                        Data.Rows[i]["備註"] += "、" + attach_memo;
                    }
                }
                else
                {
                    Data.Rows[i]["備註"] += attach_memo;
                }
               
            }
            return Data;
        }

        //把註1~註8替換成想要的對照表內容
        private string Convert_Memo(string memo, Dictionary<string, string> mapping_Data)
        {
            // Splits on 、, keeps only pieces that are keys in mapping_Data (tsbAliasNo values),
            // and rejoins their 註N labels with 、. With {A:註1, C:註2}, A、B、C becomes 註1、註2, so a
            // memo piece must equal a tsbAliasNo to appear at all.
            string new_memo = "";
            List<string> new_memolist = new List<string>();
            string[] oldmemoarray = memo.Split(new char[] { '、' });
            foreach (string item in oldmemoarray)
            {
                if (mapping_Data.ContainsKey(item))
                {
                    new_memolist.Add(mapping_Data[item]);
                }
            }
            int j = 0;
            foreach (string item in new_memolist)
            {
                j += 1;
                new_memo += item;
                if (j != new_memolist.Count)
                {
                    new_memo += "、";
                }
            }
            return new_memo;
        }

        //把重複的備註過濾掉
        private string Get_Filter_Memo(string memo)
        {
            // Splits on commas, drops duplicates, sorts by text and rejoins with 、, so B,A,B
            // becomes A、B. The sort uses the value, which here equals the key.
            Dictionary<string, string> temp_memo = new Dictionary<string, string>();
            string new_memo = "";
            string[] oldmemoarray = memo.Split(new char[] { ',' });
            foreach (string item in oldmemoarray)
            {
                if (!temp_memo.ContainsKey(item))
                {
                    temp_memo.Add(item, item);
                }
            }
            int j = 0;
            var items = from pair in temp_memo
                        orderby pair.Value
                        select pair;
            foreach (KeyValuePair<string,string> pair in items) //用備註過濾後的鍵值對去orderby
            {
                j += 1;
                new_memo += pair.Key;
                if (j != temp_memo.Count)
                {
                    new_memo += "、";
                }
            }
            return new_memo;
        }

        //把記錄下來的註1~註8的值 倒到Now_Memo
        private Dictionary<string, string> Add_Memo(Dictionary<string, string> Now_Memo, string memo)
        {
            // Adds every distinct comma-separated piece of memo to Now_Memo in place. An empty
            // memo still adds an empty-string key, because splitting an empty string yields one
            // empty piece.
            string[] oldmemoarray = memo.Split(new char[] { ',' });
            foreach (string item in oldmemoarray)
            {
                if (!Now_Memo.ContainsKey(item))
                {
                    Now_Memo.Add(item, item);
                }
            }
            return Now_Memo;
        }

        //將資料庫的日期轉換成民國年
        private string Convert_Date(string db_date)
        {
            // Expects year/month/day separated by slashes. The AD year minus 1911 is joined to the
            // month and day with no separator, so 2023/05/07 becomes 1120507. Input with fewer
            // than three parts throws on temp[2].
            string use_date = "";
            if (!string.IsNullOrEmpty(db_date))
            {
                string[] temp = db_date.Split(new char[] { '/' });
                use_date = (StrFun.atoi(temp[0]) - 1911).ToString() + temp[1] + temp[2];
            }
            else
            {
                use_date = "";
            }
            return use_date;
        }

        //接收Cover這個按鈕事件 製作封面
        protected void btnCover_Click(object sender, EventArgs e)
        {
            // Builds a one-row cover sheet for DefYear and streams it as Cover.xls. The year is
            // converted by BaseBiz.WNumToCNum, and the range runs from 01/01 to 12/31 of that
            // year.
            SearchValue.Clear();
            DataFunc.SetSearchValue(SearchValue, pnlSearch, this.DefYear.ToString());
            DataTable data = new DataTable();
            data.Columns.Add("DataYear");
            data.Columns.Add("DataDate");
            data.Columns.Add("ReportName");
            DataRow row = data.NewRow();
            row["DataYear"] = BaseBiz.WNumToCNum(DefYear)+"年度";
            row["DataDate"] = "〈" + DefYear.ToString() + "年01月01日至" + DefYear.ToString() + "年12月31日〉";
            row["ReportName"] = "委託辦理計畫(事項)經費報告表";
            data.Rows.Add(row);
            ShowExcelObj.ShowExcel(data, "Cover.xls");
        }
    }
}
