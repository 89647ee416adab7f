/*
 * Calls the report data classes directly against the seeded database and checks which rows, in
 * which order, come back for a search dictionary, a year and a date or month range. Dates are
 * passed as Gregorian strings built from the ROC year Y, so the seed data and the checks stay in
 * step in any calendar year. The class belongs to the "database" collection, so it shares one
 * seeding with the page checks and does not run in parallel with them.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DB.dorreTor.DAT;
using DB.tsbReports.DAT;
using Xunit;

namespace UI.tsbReports.Tests
{
    /// <summary>
    /// 資料存取的條件、區間邊界與排序
    /// </summary>
    [Collection("database")]
    public class DataTests
    {
        /// <summary>
        /// Current ROC year; the seed data is written relative to it.
        /// </summary>
        private static readonly int Y = Database.Year;
        /// <summary>
        /// Gregorian year as text, e.g. Y = 115 gives "2026", used to build the date-range
        /// arguments.
        /// </summary>
        private static readonly string AD = (Y + 1911).ToString();

        private static string[] Column(DataTable table, string column)
        {
            // Reads one column from each row in row order, so every Equal on its result checks
            // ordering as well as content; a DBNull cell becomes "".
            return table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        /// <summary>
        /// Builds a search dictionary from alternating key and value arguments; with no arguments
        /// it is empty, meaning no filter.
        /// </summary>
        private static Dictionary<string, string> Search(params string[] pairs)
        {
            Dictionary<string, string> search = new Dictionary<string, string>();
            // Expects an even count; a repeated key keeps the last value given.
            for (int i = 0; i < pairs.Length; i += 2) search[pairs[i]] = pairs[i + 1];
            return search;
        }

        [Fact]
        public void CaseReports_FilterByEachSearchValueAndTheDateRange()
        {
            tsbReport01 report01 = new tsbReport01();
            // (Y + 1905) is six years before AD, e.g. 2020 for 2026, so the range spans last
            // year's case as well and all three come back sorted by case number.
            Assert.Equal(new[] { "W114001", "W115001", "W115002" }, Column(report01.SelectData(Search(), Y, (Y + 1905) + "/01/01", AD + "/12/31", ""), "動支編號"));
            Assert.Equal(new[] { "W115001" }, Column(report01.SelectData(Search("tsbBgtUnitNo", "D01"), Y, AD + "/01/01", AD + "/12/31", "1"), "動支編號"));
            Assert.Equal(new[] { "W115002" }, Column(report01.SelectData(Search("tsbApplyWordNum", "5002", "tsbPayeeName", "成大"), Y, AD + "/01/01", AD + "/12/31", ""), "動支編號"));
            //動支日期在區間內才列入，區間的兩端都算
            Assert.Equal(new[] { "W115001" }, Column(report01.SelectData(Search(), Y, AD + "/02/01", AD + "/03/04", ""), "動支編號"));
            // W115002 appears only once the end date reaches 03/05, so its case date is that day.
            Assert.Equal(new[] { "W115001", "W115002" }, Column(report01.SelectData(Search(), Y, AD + "/02/01", AD + "/03/05", ""), "動支編號"));

            tsbReport02 report02 = new tsbReport02();
            DataTable plan01 = report02.SelectData(Search("tsbPlanCode", "01"), Y, AD + "/01/01", AD + "/12/31", "", "1");
            Assert.Equal(new[] { "S114001", "S115001", "S115002" }, Column(plan01, "動支編號"));
            // Amounts line up with the case numbers above; a case with nothing paid shows "0", not
            // an empty cell.
            Assert.Equal(new[] { "0", "150000", "0" }, Column(plan01, "已撥數"));
            // Four rows match this outlay code, the same count as the unfiltered query two lines
            // below.
            Assert.Equal(4, report02.SelectData(Search("tsbOutlayCode", "04"), Y, AD + "/01/01", AD + "/12/31", "", "3").Rows.Count);
            Assert.Equal(new[] { "S115002" }, Column(report02.SelectData(Search("tsbIsAudit", "0"), Y, AD + "/01/01", AD + "/12/31", "", "3"), "動支編號"));
            Assert.Equal(new[] { "S114001", "S115001", "S115002", "S115003" }, Column(report02.SelectData(Search(), Y, AD + "/01/01", AD + "/12/31", "", "3"), "動支編號"));
        }

        [Fact]
        public void CaseReports_MemoAndFileLookups()
        {
            tsbReport01 report = new tsbReport01();
            // Keys arrive out of order and include an empty one; the result holds M01 and M03
            // sorted, and the empty key adds no row.
            Dictionary<string, string> memos = new Dictionary<string, string> { { "M03", "M03" }, { "", "" }, { "M01", "M01" } };
            DataTable memo = report.SelectMemoData(report.Get_Memo_Sql(memos), Y);
            Assert.Equal(new[] { "M01", "M03" }, Column(memo, "tsbAliasNo"));
            Assert.Equal(new[] { "未簽約說明", "未派員抽查說明" }, Column(memo, "tsbMemoName"));
            // The same memo query for the previous year returns nothing, so memo names are looked
            // up per year.
            Assert.Equal(0, report.SelectMemoData(report.Get_Memo_Sql(memos), Y - 1).Rows.Count);

            Dictionary<string, string> files = new Dictionary<string, string> { { "F002", "F002" }, { "F001", "F001" } };
            // F001 comes back twice, so one file id can own more than one attachment row, and rows
            // are sorted by id whatever the key order.
            Assert.Equal(new[] { "F001", "F001", "F002" }, Column(report.SelectFileData(report.Get_File_Sql(files)), "fimPK"));
            DataTable shown = new tsbReport02().SelectShowFileData(new tsbReport02().Show_File_Sql(new Dictionary<string, string> { { "F002", "F002" } }), "h?v=", "&k=");
            // The link is the first string, the file id, the second string and the key from the
            // data: "h?v=" + "F002" + "&k=" + "K3".
            Assert.Equal(new[] { "附件1|紀錄.pdf|h?v=F002&k=K3" }, shown.Rows.Cast<DataRow>().Select(r => r["附件"] + "|" + r["檔名"] + "|" + r["連結"]));
        }

        [Fact]
        public void PeriodReports_CountPaymentsInTheMonthRange()
        {
            //3 月的撥款：只有 V103 (3/10)
            DataTable march = new tsbReport07().SelectData(Search(), Y, 3, 3);
            Assert.Equal(new[] { "新北市政府衛生局:200000" }, march.Rows.Cast<DataRow>().Select(r => r["受補助單位"] + ":" + r["執行數"]));
            // Filtering by payee role "2" and plan "02" over the whole year leaves a single payee.
            Assert.Equal(new[] { "董氏基金會" }, Column(new tsbReport07().SelectData(Search("tsbPayeeRoleType", "2", "tsbPlanCode", "02"), Y, 1, 12), "受補助單位"));
            Assert.Equal(new[] { "孕產婦研究" }, Column(new tsbReport08().SelectData(Search(), Y, 4, 4), "摘要"));

            //累計為 1 月到迄月，不受起月影響
            DataTable second = new tsbReport05().SelectData(Y, 4, 6, "");
            // April to June gives 100000 for the quarter while the Jan–Jun total is 250000, so
            // 150000 was paid in January to March.
            Assert.Equal(new[] { "100000" }, Column(second, "本季金額"));
            Assert.Equal(new[] { "250000" }, Column(second, "累計金額"));
            Assert.Equal(new[] { "國民健康業務", "國民健康業務", "菸害防制" }, Column(new tsbReport06().SelectData(Search(), Y, 1, 3), "工作計畫項目名稱"));

            // For January alone each plan and city pair still appears, with a cumulative amount of
            // 0.
            DataTable cities = new tsbReport04().SelectData(Search(), Y, 1, 1);
            Assert.Equal(new[] { "0101:新北市:0", "0101:台北市:0", "0201:台北市:0" },
                cities.Rows.Cast<DataRow>().Select(r => r["plnPlanCode"] + ":" + r["縣市別"] + ":" + r["截至本月累計執行數"]));
        }

        [Fact]
        public void ActReports_FilterByTypeDateAndSearchValues()
        {
            // Type "2" selects W115001 and W115003; adding plan "02" leaves only W115003.
            Assert.Equal(new[] { "W115001", "W115003" }, Column(new actReport01().SelectData(Search("Type", "2"), Y), "動支編號"));
            Assert.Equal(new[] { "W115003" }, Column(new actReport01().SelectData(Search("Type", "2", "plnPlanCode", "02"), Y), "動支編號"));
            actReport02 report = new actReport02();
            // Equal start and end dates still return the records dated on that day.
            Assert.Equal(new[] { "W115002" }, Column(report.SelectData(Search("StartDate", AD + "/03/15", "EndDate", AD + "/03/15"), Y), "動支編號"));
            // Empty StartDate and EndDate values are accepted together with the user and city
            // filters.
            Assert.Equal(new[] { "W115003" }, Column(report.SelectData(Search("acmWorkUserNo", "小明", "tsbCityName", "新北市", "StartDate", "", "EndDate", ""), Y), "動支編號"));
            // The previous year has no act records, so the list is empty.
            Assert.Empty(Column(report.SelectData(Search(), Y - 1), "動支編號"));
        }
    }
}
