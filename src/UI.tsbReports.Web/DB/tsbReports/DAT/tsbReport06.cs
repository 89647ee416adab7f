/*
 * Lists subsidy cases paid within the month range, with subject budget, funding shares and
 * payments, ordered by subject, payee and number.
 */
using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補助經費季報：該季有撥款的案件，依工作計畫項目排序
    /// </summary>
    public class tsbReport06
    {
        public DataTable SelectData(Dictionary<string, string> SearchValue, int tsbYear, int startMonth, int endMonth)
        {
            // 合計 adds the three funding shares, e.g. 100 + 50 + 30 = 180. 本季 is the range sum, and
            // the next column is the running sum from January.
            string columns = @"p1.plnPlanName as ""工作計畫項目名稱"", p1.plnGBA as ""GBA值"", p1.plnBudget as ""預算數"",
    c.tsbCaseName as ""補助事項或用途"", c.tsbPayeeName as ""補助對象"", c.tsbBudget as ""本機關補助金額"", c.tsbOtherAmount as ""他機關補助金額"",
    c.tsbSelfAmount as ""團體自付金額"", c.tsbBudget + c.tsbOtherAmount + c.tsbSelfAmount as ""合計"", v.amount as ""本季"",
    v.total as ""截至本季累計撥款金額"", c.tsbOtherOrgName as ""分攤補助機關名稱"", v.vounos as ""傳票號碼""";
            string tail = " and c.tsbKind = '1' and v.cnt > 0 order by p1.plnPlanCode, c.tsbPayeeName, c.tsbApplyWordNum";
            return tsbPeriodReport.Select(columns, tail, tsbYear, startMonth, endMonth, new Dictionary<string, object>());
        }
    }
}
