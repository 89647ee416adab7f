/*
 * Drives the running site page by page through SitePage: opens each report form, checks its
 * default inputs and drop-down lists, posts a button and reads either the returned HTML or the
 * downloaded .xls through Sheet. Cell and Row find cells by the header text in the first sheet
 * row, so column order in the templates can change without breaking the checks. Expected figures
 * come from the seed data written relative to Y. One check deletes data and reseeds in finally, so
 * the others in the collection still see the full data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DB.Base.BIZ;
using NPOI.HSSF.UserModel;
using ShareFunc;
using Xunit;

namespace UI.tsbReports.Tests
{
    /// <summary>
    /// 每個頁面的工作，經由執行中的網站 (scripts/test.sh 啟動)
    /// </summary>
    [Collection("database")]
    public class PageTests
    {
        private static readonly int Y = Database.Year;
        private static readonly int AD = Y + 1911;

        /// <summary>欄名對應的儲存格</summary>
        private static string Cell(List<string[]> rows, string[] row, string column)
        {
            // The header index comes from the first row; rows shorter than the header, because
            // trailing empty cells are not stored, give "".
            int index = Array.IndexOf(rows[0], column);
            return index < row.Length ? row[index] : "";
        }

        private static string[] Row(List<string[]> rows, string column, string value)
        {
            // Single throws unless exactly one row holds the value, so each lookup also asserts
            // that the value is unique.
            return rows.Single(r => Cell(rows, r, column) == value);
        }

        [Fact]
        public void Report01_Open_FillsListsAndDefaults()
        {
            SitePage page = SitePage.Open("FrmtsbReport01");
            // The start date defaults to January 1 of this ROC year and the end date to today in
            // ROC form.
            Assert.Equal(Y + "/01/01", page.Value("txtStartDate"));
            Assert.Equal(DBConvert.ToRocDate(DateTime.Now, "yyyy/MM/dd"), page.Value("txtEndDate"));
            Assert.Contains("<option selected=\"selected\" value=\"1\">是</option>", page.Html);
            // The outlay list starts with a blank "all" entry, followed by codes in code order.
            Assert.Equal(new[] { "", "0251", "025101" }, page.Options("ddltsbOutlayCode").Select(o => o[0]));
            Assert.Contains(page.Options("ddltsbPlanCode"), o => o[0] == "0101");
            Assert.Contains(page.Options("ddltsbBgtUnitNo"), o => o[0] == "D01" && o[1] == "企劃組");
        }

        [Fact]
        public void Report01_Export_GroupsYearsWithSumsMemosAndAttachments()
        {
            // Posting Dec 31 as the end date brings in all of this year's cases.
            SitePage page = SitePage.Open("FrmtsbReport01").Post("btnExport", "txtEndDate", Y + "/12/31");
            Assert.Equal("tsbReport01.xls", page.FileName);
            List<string[]> rows = page.Sheet();
            // Rows whose payee column reads 合計 are the per-year totals.
            List<string[]> totals = rows.Where(r => Cell(rows, r, "接受委託單位或個人名稱") == "合計").ToList();
            // One total per year, the previous year first.
            Assert.Equal(new[] { (Y - 1).ToString(), Y.ToString() }, totals.Select(r => Cell(rows, r, "年度")));
            Assert.Equal("100000", Cell(rows, totals[0], "實現數"));
            // This year's total: realized 250000 plus reserved 450000 gives 800000. In the
            // subtotal list that follows, each year's 國民健康業務 subtotal is the sum of the branches
            // under it, e.g. 200000 + 50000 = 250000 and 500000 + 300000 = 800000.
            Assert.Equal(new[] { "250000", "450000", "800000" }, new[] { "實現數", "保留數", "合計" }.Select(c => Cell(rows, totals[1], c)));
            //同一分支計畫跨年度時，各年度各有小計
            Assert.Equal(new[] { "國民健康業務 100000 100000", "癌症防治 100000 100000", "國民健康業務 250000 800000", "癌症防治 200000 500000", "婦幼健康 50000 300000" },
                rows.Where(r => Cell(rows, r, "接受委託單位或個人名稱") == "小計").Select(r => Cell(rows, r, "科目") + " " + Cell(rows, r, "實現數") + " " + Cell(rows, r, "合計")));
            string[] first = Row(rows, "動支編號", "W115001");
            // Note and attachment labels are joined with 、, notes first.
            Assert.Equal("註2、附件1、附件2", Cell(rows, first, "備註"));
            // A case with several dates lists them comma-joined in Gregorian form.
            Assert.Equal(AD + "/03/01," + AD + "/05/01", Cell(rows, first, "日期"));
            string[] noContract = Row(rows, "動支編號", "W115002");
            // A case without a contract shows 無簽約 in the contract amount column instead of a
            // number.
            Assert.Equal("無簽約", Cell(rows, noContract, "合約金額"));
            Assert.Equal("註1、註3、附件3", Cell(rows, noContract, "備註"));
            // FootMemo on the first data row lists each referenced note once, in number order,
            // each line ending in CRLF; the numbers match the 註 labels in the rows above.
            Assert.Equal("註1：未簽約說明\r\n註2：延後完成說明\r\n註3：未派員抽查說明\r\n", Cell(rows, rows[1], "FootMemo"));
            // DataDate carries the ROC year, not the Gregorian one.
            Assert.Equal("中華民國" + Y + "年度", Cell(rows, rows[1], "DataDate"));
        }

        [Fact]
        public void Report01_ShowGrid_ListsAttachmentLinks()
        {
            SitePage page = SitePage.Open("FrmtsbReport01").Post("btnShowGrid", "txtEndDate", Y + "/12/31");
            // Links use the file id as v, s=R and the key as k; the ampersands appear HTML-encoded
            // in the page.
            Assert.Contains("<a href=\"../../FUMS/Kernel/filex/?v=F001&amp;s=R&amp;k=K1\" target=\"_blank\">抽查報告.pdf</a>", page.Html);
            Assert.Contains("<td>附件3</td><td><a href=\"../../FUMS/Kernel/filex/?v=F002&amp;s=R&amp;k=K3\" target=\"_blank\">紀錄.pdf</a>", page.Html);
        }

        [Fact]
        public void Report01_Cover_HasTheYearInChineseNumerals()
        {
            List<string[]> rows = SitePage.Open("FrmtsbReport01").Post("btnCover").Sheet();
            // The cover's second row holds the year in Chinese numerals, the Jan 1 to Dec 31 range
            // in ROC form and the report title.
            Assert.Equal(new[] { BaseBiz.WNumToCNum(Y) + "年度", "〈" + Y + "年01月01日至" + Y + "年12月31日〉", "委託辦理計畫(事項)經費報告表" }, rows[1]);
        }

        [Fact]
        public void Report02_Open_FillsListsAndMoneyTypes()
        {
            SitePage page = SitePage.Open("FrmtsbReport02");
            // Money type "3" is listed first.
            Assert.Equal(new[] { "3", "1", "2" }, page.Options("ddlMoneyType").Select(o => o[0]));
            Assert.Equal(new[] { "", "04", "0410", "0420" }, page.Options("ddltsbOutlayCode").Select(o => o[0]));
            Assert.Equal(Y + "/01/01", page.Value("txtStartDate"));
        }

        [Fact]
        public void Report02_Export_SumsOnlyTheChosenMoneyType()
        {
            // Money type "2" is posted, so only amounts of that type are summed.
            SitePage page = SitePage.Open("FrmtsbReport02").Post("btnExport", "txtEndDate", Y + "/12/31", "ddlMoneyType", "2");
            List<string[]> rows = page.Sheet();
            //前一年度的保留款在前，每個年度合計與科目小計各自加總，同一科目跨年度時各年度各有小計
            Assert.Equal(new[] { "100000", "40000" }, new[] { "預算數", "已撥數" }.Select(c => Cell(rows, Row(rows, "SubCatName", (Y - 1) + "年度"), c)));
            // Year totals are found by their SubCatName, e.g. "115年度".
            Assert.Equal(new[] { "1200000", "380000" }, new[] { "預算數", "已撥數" }.Select(c => Cell(rows, Row(rows, "SubCatName", Y + "年度"), c)));
            // This year's two subtotals add up to its year total: 1000000 + 200000 = 1200000
            // budget and 300000 + 80000 = 380000 paid.
            Assert.Equal(new[] { "國民健康業務 100000 40000", "國民健康業務 1000000 300000", "菸害防制 200000 80000" },
                rows.Where(r => Cell(rows, r, "補捐獎助計畫名稱") == "小計").Select(r => Cell(rows, r, "SubCatName") + " " + Cell(rows, r, "預算數") + " " + Cell(rows, r, "已撥數")));
            string[] unit = Row(rows, "動支編號", "S115001");
            Assert.Equal("註1", Cell(rows, unit, "備註"));
            Assert.Equal(AD + "/05/20", Cell(rows, unit, "日期"));
            Assert.Equal("註1：未派員抽查說明\r\n", Cell(rows, rows[1], "FootMemo"));
        }

        [Fact]
        public void Report02_ShowGrid_ListsAttachmentLinks()
        {
            SitePage page = SitePage.Open("FrmtsbReport02").Post("btnShowGrid", "txtEndDate", Y + "/12/31");
            // In this report the same file is labelled 附件1, so attachment numbering restarts in
            // each report.
            Assert.Contains("<td>附件1</td><td><a href=\"../../FUMS/Kernel/filex/?v=F002&amp;s=R&amp;k=K3\" target=\"_blank\">紀錄.pdf</a>", page.Html);
        }

        [Fact]
        public void Report02_Cover_HasTheYearAndReportName()
        {
            List<string[]> rows = SitePage.Open("FrmtsbReport02").Post("btnCover").Sheet();
            Assert.Equal(new[] { BaseBiz.WNumToCNum(Y) + "年度", "〈" + Y + "年01月01日至" + Y + "年12月31日〉", "補、捐(獎)助其他政府機關或團體私人經費報告表" }, rows[1]);
        }

        [Fact]
        public void Report03_Export_EachPlanAcrossTheCitiesWithTotals()
        {
            // Month type "2" covers January to February, as the 區間 text shows.
            SitePage page = SitePage.Open("FrmtsbReport03").Post("btnExport", "ddlMonthType", "2");
            List<string[]> rows = page.Sheet();
            // One header plus two plan blocks of 23 rows; row 23, the last of the first block, is
            // that plan's 合計 row.
            Assert.Equal(1 + 2 * 23, rows.Count);
            Assert.Equal(new[] { "癌症防治", "400000", "600000", "1000000", "宜蘭縣" }, rows[1].Take(5));
            Assert.Equal("補助計畫預算分配與執行一覽表[法定預算]      " + Y + "年01至02月", Cell(rows, rows[1], "區間"));
            string[] taipei = rows.First(r => Cell(rows, r, "受補助縣市") == "台北市");
            // Taipei's total is regular 400000 plus capital 0.
            Assert.Equal(new[] { "400000", "0", "400000", "150000" }, new[] { "預算數經常門", "預算數資本門", "預算數經資門總計", "累計執行數" }.Select(c => Cell(rows, taipei, c)));
            Assert.Equal(new[] { "合計", "150000" }, new[] { "預算數經資門總計", "累計執行數" }.Select(c => Cell(rows, rows[23], c)));
        }

        [Fact]
        public void Report03And04_NoData_Alert()
        {
            // Removing all vouchers and kind-1 cases leaves both reports with nothing to export.
            Database.Execute("delete from tsbVoucher; delete from tsbCase where tsbKind = '1'");
            try
            {
                Assert.Contains("alert(\"無資料可匯出。\");", SitePage.Open("FrmtsbReport03").Post("btnExport").Html);
                Assert.Contains("alert(\"無資料可匯出。\");", SitePage.Open("FrmtsbReport04").Post("btnExport").Html);
            }
            finally
            {
                // Reseeding in finally restores the data even when an assertion fails, so later
                // checks still see the full data.
                Database.Seed();
            }
        }

        [Fact]
        public void Report04_Export_SavesAndSendsTheTemplateReport()
        {
            // Month type "6" selects June; the file name starts with a fixed prefix, the ROC year
            // and month 06.
            SitePage page = SitePage.Open("FrmtsbReport04").Post("btnExport", "ddlMonthType", "6");
            Assert.StartsWith("da57005" + Y + "06-04", page.FileName);
            // The export is also written to the web project's Output folder, reached from the test
            // binary folder by going up five levels.
            string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/UI.tsbReports.Web/Output", page.FileName);
            Assert.True(File.Exists(saved));
            HSSFWorkbook workbook = new HSSFWorkbook(new MemoryStream(page.Body));
            // The downloaded workbook keeps a single sheet.
            Assert.Equal(1, workbook.NumberOfSheets);
            List<string[]> rows = page.Sheet();
            Assert.Equal(5, rows.Count);
            // The total row's 1200000 equals Taipei's 600000 plus New Taipei's 600000.
            Assert.Equal(new[] { "合計", "1200000", "530000", "600000", "600000" },
                new[] { "機關名稱", "經資門總計", "累計執行數", "台北市預算數", "新北市預算數" }.Select(c => Cell(rows, rows[1], c)));
            Assert.Equal(new[] { "calromex", "0201", "菸害防制", "200000" }, new[] { "機關名稱", "計畫名稱編碼", "計畫項目", "經資門總計" }.Select(c => Cell(rows, rows[3], c)));
        }

        [Fact]
        public void Report05_Export_GroupsBySubsidyUnitTypeAndFiltersByAudit()
        {
            List<string[]> rows = SitePage.Open("FrmtsbReport05").Post("btnExport", "ddlSeasonType", "1").Sheet();
            // Local governments 350000 plus private groups 80000 give the 430000 total for season
            // 1.
            Assert.Equal(new[] { "350000", "80000", "430000" },
                new[] { "一、地方政府", "二、民間團體", "合計" }.Select(n => Cell(rows, Row(rows, "受補助單位", n), "本季金額")));
            Assert.Equal("中華民國" + Y + "年第1季", Cell(rows, rows[1], "季別"));
            rows = SitePage.Open("FrmtsbReport05").Post("btnExport", "ddlSeasonType", "1", "ddltsbIsAudit", "0").Sheet();
            // With the audit filter "0" only one local-government payee remains, and no
            // private-group heading is shown.
            Assert.Equal(new[] { "一、地方政府", "新北市政府衛生局", "合計" }, rows.Skip(1).Select(r => Cell(rows, r, "受補助單位")));
        }

        [Fact]
        public void Report06_Export_GroupsByWorkPlanWithTheGrandTotalFirst()
        {
            List<string[]> rows = SitePage.Open("FrmtsbReport06").Post("btnExport", "ddlSeasonType", "1").Sheet();
            // The grand-total row comes first, before the work-plan rows.
            Assert.Equal(new[] { "國民健康署總計", "1300000", "7000000", "1300000", "430000" },
                new[] { "工作計畫項目名稱", "GBA值", "預算數", "合計", "本季" }.Select(c => Cell(rows, rows[1], c)));
            Assert.Equal(new[] { "國民健康業務", "350000" }, new[] { "工作計畫項目名稱", "本季" }.Select(c => Cell(rows, rows[2], c)));
            Assert.Equal("民國" + Y + "年度第1季", Cell(rows, rows[1], "季別"));
        }

        [Fact]
        public void Report07_Open_FillsListsFromTheInjectedServices()
        {
            SitePage page = SitePage.Open("FrmtsbReport07");
            // Option text is a full-width space, the code in brackets and the plan name.
            Assert.Contains(page.Options("ddltsbPlanCode"), o => o[0] == "0101" && o[1] == "　[0101] 癌症防治");
            Assert.Equal(23, page.Options("ddltsbCityName").Count);
            Assert.Contains(page.Options("ddltsbPayeeRoleType"), o => o[0] == "1" && o[1] == "1.地方政府");
        }

        [Fact]
        public void Report07_Export_ByMonthRangeAndCity()
        {
            SitePage page = SitePage.Open("FrmtsbReport07").Post("btnExport", "ddlStartMonth", "1", "ddlEndMonth", "6", "ddltsbCityName", "新北市");
            Assert.Equal("tsbReport07_temp.xls", page.FileName);
            List<string[]> rows = page.Sheet();
            Assert.Equal(2, rows.Count);
            // The last cell gives the ROC year with the month range, 1/1~6/30 for months 1 to 6.
            Assert.Equal(new[] { "癌症防治", "新北市政府衛生局", "篩檢設備補助", "600000", "200000", Y + "年度 1/1~6/30" }, rows[1]);
        }

        [Fact]
        public void Report07And08_StartMonthAfterEndMonth_Message()
        {
            foreach (string report in new[] { "FrmtsbReport07", "FrmtsbReport08" })
            {
                // Start month 6 after end month 2 is rejected with an alert on both pages.
                SitePage page = SitePage.Open(report).Post("btnExport", "ddlStartMonth", "6", "ddlEndMonth", "2");
                Assert.Contains("alert(\"起始月不可大於迄末月\");", page.Html);
            }
        }

        [Fact]
        public void Report08_Export_CommissionedUnits()
        {
            SitePage page = SitePage.Open("FrmtsbReport08").Post("btnExport", "ddlStartMonth", "1", "ddlEndMonth", "12");
            Assert.Equal("tsbReport08_temp.xls", page.FileName);
            List<string[]> rows = page.Sheet();
            Assert.Equal(new[] { "科目分支", "受委辦單位", "摘要", "核定數", "執行數", "區間" }, rows[0]);
            // Column 1 holds the unit and column 4 the executed amount.
            Assert.Equal(new[] { "台大醫院:300000", "成大醫院:50000" }, rows.Skip(1).Select(r => r[1] + ":" + r[4]));
        }

        [Fact]
        public void ActReport02_Export_RecordsInTheDateRange()
        {
            SitePage page = SitePage.Open("FrmactReport02").Post("btnExport", "txtStartDate", Y + "/03/01", "txtEndDate", Y + "/04/30", "ddlactBuyKind", "3");
            Assert.Equal("actReport02.xls", page.FileName);
            List<string[]> rows = page.Sheet();
            // Only W115001 and W115002 fall between March 1 and April 30 for buy kind "3".
            Assert.Equal(new[] { "W115001", "W115002" }, rows.Skip(1).Select(r => r[0]));
        }

        [Fact]
        public void ActReport02_Page_ShowsTheGridAndCallsBack()
        {
            // btnPage renders the grid in the page and emits the upCallBack script instead of a
            // download.
            SitePage page = SitePage.Open("FrmactReport02").Post("btnPage", "txtStartDate", Y + "/03/01", "txtEndDate", Y + "/03/31");
            Assert.Contains("<td>W115001</td>", page.Html);
            Assert.Contains("<td>W115002</td>", page.Html);
            // W115003 falls outside March, so it is not listed.
            Assert.DoesNotContain("<td>W115003</td>", page.Html);
            Assert.Contains("upCallBack();", page.Html);
        }

        [Fact]
        public void ActReport02_NoData_Alert()
        {
            // November has no records, so the page answers with an alert instead of a file.
            SitePage page = SitePage.Open("FrmactReport02").Post("btnExport", "txtStartDate", Y + "/11/01", "txtEndDate", Y + "/11/30");
            Assert.Contains("alert(\"無資料可匯出。\");", page.Html);
        }

        [Fact]
        public void ActReport01_Open_FillsThePlanList()
        {
            SitePage page = SitePage.Open("FrmactReport01");
            Assert.Contains(page.Options("ddlplnPlanCode"), o => o[0] == "0201" && o[1] == "　[0201] 菸害教育");
            Assert.Equal(new[] { "1", "2", "3" }, page.Options("ddlType").Select(o => o[0]));
        }

        [Fact]
        public void ActReport01_Export_SelectsByType()
        {
            List<string[]> rows = SitePage.Open("FrmactReport01").Post("btnExport", "ddlType", "1").Sheet();
            // Type "1" gives one case row and then a total row with an empty id; r[2] is the case
            // number and r[8] the amount.
            Assert.Equal(new[] { "W115001:60000:暫付", ":60000:" }, rows.Skip(1).Select(r => r[2] + ":" + r[8] + ":" + Cell(rows, r, "類型")));
            rows = SitePage.Open("FrmactReport01").Post("btnExport", "ddlType", "2").Sheet();
            Assert.Equal(new[] { "W115001", "W115003", "" }, rows.Skip(1).Select(r => r[2]));
            // Row 3 is the 合計 row after the two cases, with 580000 certified and 360000 remaining.
            Assert.Equal(new[] { "合計", "580000", "360000" }, new[] { "計畫名稱", "簽證數", "剩餘數" }.Select(c => Cell(rows, rows[3], c)));
            rows = SitePage.Open("FrmactReport01").Post("btnExport", "ddlType", "3").Sheet();
            Assert.Equal(new[] { "W115001", "" }, rows.Skip(1).Select(r => r[2]));
            Assert.Equal("決標", Cell(rows, rows[1], "類型"));
        }
    }
}
