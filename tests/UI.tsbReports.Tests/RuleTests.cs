/*
 * Checks, without the database, the helpers the report pages rely on: ROC date parsing and
 * formatting, Chinese numerals, moving values between prefixed controls and search dictionaries,
 * pairing strings into lines, lenient number parsing, running sums and the ExcelRpt template
 * steps. Each check calls the helper directly and compares its return value or the object it
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using DB.Base.BIZ;
using ExcelHelper;
using MyLibrary;
using NPOI.HSSF.UserModel;
using ShareController.PublicFun;
using ShareFunc;
using ToolsFun;
using UI.tsbReports.Web;
using Xunit;

namespace UI.tsbReports.Tests
{
    /// <summary>
    /// 報表頁面所依賴的規則
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void RocDates_ConvertBothWays()
        {
            // ROC year 115 plus 1911 gives 2026; the slashes are optional.
            Assert.Equal(new DateTime(2026, 1, 31), DBConvert.ToDate("115/01/31"));
            Assert.Equal(new DateTime(2026, 1, 31), DBConvert.ToDate("1150131"));
            // Month and day without leading zeros are accepted.
            Assert.Equal(new DateTime(2011, 2, 3), DBConvert.ToDate("100/2/3"));
            // An impossible day such as Feb 30, or an empty string, gives null rather than an
            // exception.
            Assert.Null(DBConvert.ToDate("115/02/30"));
            Assert.Null(DBConvert.ToDate(""));
            // Jan 1 2026 less five years prints as 2021/01/01.
            Assert.Equal("2021/01/01", DBConvert.ToADDate(DBConvert.ToDate("115/01/01").Value.AddYears(-5)));
            Assert.Equal("115/12/10", DBConvert.ToRocDate(new DateTime(2026, 12, 10), "yyyy/MM/dd"));
            Assert.Equal("2026/01/31", WebDateFun.StrToDate("115/01/31", WebDateFun.DateType.Common));
            // Text that is not a date gives "".
            Assert.Equal("", WebDateFun.StrToDate("abc", 0));
        }

        [Fact]
        public void ChineseNumerals()
        {
            Assert.Equal("一百一十五", BaseBiz.WNumToCNum(115));
            // A zero in the tens place is written 零.
            Assert.Equal("一百零五", BaseBiz.WNumToCNum(105));
            // Exact hundreds have nothing after 百.
            Assert.Equal("一百", BaseBiz.WNumToCNum(100));
            // Numbers from 10 to 19 drop the leading 一.
            Assert.Equal("十二", BaseBiz.WNumToCNum(12));
            Assert.Equal("九十九", BaseBiz.WNumToCNum(99));
        }

        [Fact]
        public void SearchKeys_AreControlIdsWithoutPrefix()
        {
            Panel panel = new Panel();
            // The padded text comes back trimmed.
            panel.Controls.Add(new TextBox { ID = "txtStartDate", Text = " 115/01/01 " });
            DropDownList list = new DropDownList { ID = "ddltsbPlanCode" };
            list.Items.Add(new ListItem("a", "01"));
            list.Items.Add(new ListItem("b", "02"));
            // The list sits in a nested panel, so controls are found at any depth.
            Panel inner = new Panel();
            inner.Controls.Add(list);
            panel.Controls.Add(inner);
            // Keys are control IDs without their txt or ddl prefix; the existing "old" value is
            // overwritten.
            Dictionary<string, string> values = new Dictionary<string, string> { { "StartDate", "old" } };
            panel.GetControlsValue(values);
            Assert.Equal("115/01/01", values["StartDate"]);
            Assert.Equal("01", values["tsbPlanCode"]);

            panel.SetControlsValue(new Dictionary<string, string> { { "StartDate", "115/02/01" }, { "tsbPlanCode", "02" } });
            Assert.Equal("02", list.SelectedValue);
            // A value missing from the list leaves the selection unchanged, and a key left out of
            // the dictionary leaves its control as it was.
            panel.SetControlsValue(new Dictionary<string, string> { { "tsbPlanCode", "99" } });
            Assert.Equal("02", list.SelectedValue);
            Assert.Equal("115/02/01", ((TextBox)panel.Controls[0]).Text);
        }

        [Fact]
        public void InPairsString_BreaksALineAfterEachPair()
        {
            StringPublicFun fun = new StringPublicFun();
            // A CRLF follows every second item, with no trailing separator.
            Assert.Equal("a、b\r\nc", fun.inPairsString(new[] { "a", "b", "c" }, 2, "、"));
            Assert.Equal("a、b", fun.inPairsString(new[] { "a", "b" }, 2, "、"));
            Assert.Equal("", fun.inPairsString(new string[0], 2, "、"));
        }

        [Fact]
        public void StrFun_ParsesLeadingNumbersOrZero()
        {
            // Leading digits are read and the rest ignored; text without digits gives 0.
            Assert.Equal(12, StrFun.atoi("12abc"));
            Assert.Equal(0, StrFun.atoi("x"));
            Assert.Equal(115, ((object)115).atoi());
            Assert.Equal(0, ((object)null).atoi());
            // Thousands separators are accepted.
            Assert.Equal(1234.5, "1,234.5".atof());
            Assert.Equal(0, StrFun.atof(""));
        }

        [Fact]
        public void ReportFun_SumsEachAmount()
        {
            ReportFun fun = new ReportFun();
            // One zero per name.
            List<double> sums = fun.Init_Data(new List<string> { "a", "b" });
            List<double> start = sums;
            sums = fun.Sum_Data(sums, new List<string> { "10", "" });
            // The starting list is still all zeros, so Sum_Data returns a new list; an empty
            // amount counts as 0.
            Assert.Equal(new double[] { 0, 0 }, start);
            sums = fun.Sum_Data(sums, new List<string> { "5", "2.5" });
            // 10 + 5 = 15 and 0 + 2.5 = 2.5.
            Assert.Equal(new[] { 15, 2.5 }, sums);
            List<double> copy = fun.Update_Data(sums);
            Assert.Equal(0, fun.Reset_Data(sums)[0]);
            // The copy keeps 15 after Reset_Data returns zeros, so Update_Data returns a separate
            // list.
            Assert.Equal(15, copy[0]);
        }

        [Fact]
        public void ExcelRpt_CopiesRowsUnderAnotherSheetAndDeletesSheets()
        {
            // Template folder of the web project, reached from the test binary folder.
            string template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/UI.tsbReports.Web/ExcelRpt");
            DataTable data = new DataTable();
            data.Columns.Add("名稱");
            data.Columns.Add("金額");
            data.Rows.Add("甲", "100");
            // "0251" is kept as text because of its leading zero, while "2.5" becomes a number.
            data.Rows.Add("0251", "2.5");
            DataTable remark = new DataTable();
            remark.Columns.Add("備註");
            remark.Rows.Add("說明");

            ExcelRpt excel = new ExcelRpt();
            excel.OpenExcel(template + "\\tsbReport04.xls");
            // The second argument is the sheet number the table is written to.
            excel.DataTableToExcel(data, 1);
            excel.DataTableToExcel(remark, 2);
            // Copies sheet 2's rows below sheet 1's data.
            excel.CopyWorkSheetData(2, 1, false, false);
            excel.DeleteWorkSheet(2);
            excel.DeleteWorkSheet("ReportFooter");
            // Deleting a sheet name that does not exist throws ArgumentException.
            Assert.Throws<ArgumentException>(() => excel.DeleteWorkSheet("不存在"));
            string output = Path.Combine(Path.GetTempPath(), "ExcelRptTest.xls");
            excel.SaveAsFile(output, "XLS");

            HSSFWorkbook workbook = new HSSFWorkbook(File.OpenRead(output));
            Assert.Equal(new[] { "報表", "參數設定-1", "參數設定-2" }, new[] { workbook.GetSheetName(0), workbook.GetSheetName(1), workbook.GetSheetName(2) });
            List<string[]> rows = Workbook.Rows(workbook.GetSheetAt(0));
            // The column names form the first row, then the data rows, then the copied remark row.
            Assert.Equal(new[] { "名稱|金額", "甲|100", "0251|2.5", "說明" }, rows.ConvertAll(r => string.Join("|", r)));
            Assert.Equal(NPOI.SS.UserModel.CellType.String, workbook.GetSheetAt(0).GetRow(2).GetCell(0).CellType);
            Assert.Equal(NPOI.SS.UserModel.CellType.Numeric, workbook.GetSheetAt(0).GetRow(2).GetCell(1).CellType);
        }
    }
}
