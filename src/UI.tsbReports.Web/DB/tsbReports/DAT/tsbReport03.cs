/*
 * Groups a year's subsidy cases by branch plan and city, summing recurrent and capital budgets and
 * the January-to-end-month voucher totals. Results are ordered by plan code, then city sort, and
 * subclasses can prepend columns through PlanColumns.
 */
using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補助計畫預算分配與執行一覽表：每個分支計畫在各縣市的預算與累計執行數
    /// </summary>
    public class tsbReport03
    {
        /// <summary>
        /// 報表另需的欄位
        /// </summary>
        protected virtual string PlanColumns
        {
            // An override must end with a comma and a space, because it is placed directly before
            // the first column.
            get { return ""; }
        }

        public DataTable SelectData(Dictionary<string, string> SearchValue, int tsbYear, int startMonth, int endMonth)
        {
            string columns = PlanColumns + @"p2.plnPlanName as ""plnPlanName"", c.tsbCityName as ""縣市別"",
    sum(case when c.tsbBgtKind = '1' then c.tsbBudget else 0 end) as ""經常門預算"",
    sum(case when c.tsbBgtKind = '2' then c.tsbBudget else 0 end) as ""資本門預算"",
    sum(c.tsbBudget) as ""經資門預算合計"", sum(v.total) as ""截至本月累計執行數""";
            // Cases with an empty city are excluded; the city sort is grouped so it can order the
            // result.
            string tail = @" and c.tsbKind = '1' and c.tsbCityName <> ''
group by p1.plnPlanName, p2.plnPlanCode, p2.plnPlanName, c.tsbCityName, t.tsbCitySort
order by p2.plnPlanCode, t.tsbCitySort";
            return tsbPeriodReport.Select(columns, tail, tsbYear, startMonth, endMonth, new Dictionary<string, object>());
        }
    }
}
