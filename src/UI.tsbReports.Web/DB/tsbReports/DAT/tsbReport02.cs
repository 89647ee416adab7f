/*
 * Produces the subsidy report rows: case kind 1 through the shared case query, with the caller's
 * PrePayCash choosing which vouchers are summed. Rows are sorted by year, subject, payee and
 * number.
 */
using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補、捐(獎)助其他政府機關或團體私人經費報告表
    /// </summary>
    public class tsbReport02 : tsbCaseReport
    {
        /// <summary>
        /// 已撥數 is the voucher sum. 未撥數 is budget minus that sum, and 預決算比較增減數 is its negative, e.g.
        /// budget 500 and paid 300 give 200 and −200. Check pairs show 'V' only for Y or N.
        /// </summary>
        private const string Columns = @"
    c.tsbYear as ""年度"", p1.plnLevel as ""SubCatLevel"", p1.plnPlanCode as ""SubCatCode"", p1.plnPlanName as ""SubCatName"",
    c.tsbApplyWordNum as ""動支編號"", c.tsbPayeeName as ""受補捐獎助單位名稱"", c.tsbCityName as ""縣市"", c.tsbCaseName as ""補捐獎助計畫名稱"",
    coalesce(d.depUnitName, '') as ""組室"", c.tsbMarkUserNo as ""承辦人"", p1.plnPlanName as ""列支科目名稱"", p2.plnPlanName as ""分支計畫名稱"",
    coalesce(o.outOutlayName, '') as ""用途別名稱"", c.tsbBudget as ""預算數"", v.amount as ""已撥數"", c.tsbBudget - v.amount as ""未撥數"",
    c.tsbBudget as ""合計"", v.amount - c.tsbBudget as ""預決算比較增減數"",
    case when c.tsbExecFlag = 'Y' then 'V' else '' end as ""計畫執行情形Y"", case when c.tsbExecFlag = 'N' then 'V' else '' end as ""計畫執行情形N"",
    case when c.tsbInBudgetFlag = 'Y' then 'V' else '' end as ""是否納入受補助單位預算Y"", case when c.tsbInBudgetFlag = 'N' then 'V' else '' end as ""是否納入受補助單位預算N"",
    c.tsbBalance as ""計畫完成結餘款_金額"", coalesce(to_char(c.tsbReturnDate, 'YYYY/MM/DD'), '') as ""收回繳庫日期"",
    case when c.tsbCheckFlag = 'Y' then 'V' else '' end as ""是否派員就地抽查Y"", case when c.tsbCheckFlag = 'N' then 'V' else '' end as ""是否派員就地抽查N"",
    v.dates as ""日期"", v.vounos as ""傳票號碼"", v.revnos as ""沖轉號碼"", c.tsbFileCode as ""是否派員就地抽查檔案上傳附件代碼"",
    c.tsbNoBudgetMemo as ""是否納入受補助單位預算選否之備註"", c.tsbNoCheckMemo as ""是否派員就地抽查選否之備註"", c.tsbUnfinishedMemo as ""計畫未完成原因""";

        /// <summary>
        /// 補(捐)助案件，依年度、科目、受補助單位排序；PrePayCash 1 只算暫付、2 只算實支、3 不分
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> SearchValue, int tsbYear, string startDate, string endDate, string passFlag, string PrePayCash)
        {
            // PrePayCash is passed as the money type: 1 or 2 restricts the voucher sums, while 3
            // or any other value sums all vouchers.
            return SelectCases(Columns, "c.tsbYear, p1.plnPlanCode, c.tsbPayeeName, c.tsbApplyWordNum", "1", SearchValue, tsbYear, startDate, endDate, passFlag, PrePayCash);
        }
    }
}
