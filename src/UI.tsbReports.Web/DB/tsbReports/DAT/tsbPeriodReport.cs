/*
 * Provides the shared from clause and runner for reports that total one year's payments over a
 * month range. Callers supply the select list and a tail that starts with further and-conditions,
 * followed by grouping and ordering. Select binds the year and months into the caller's dictionary
 * and runs the joined text. For each case, the lateral voucher subquery yields the range sum, the
 * January-to-end-month running total, the voucher count, the first date and the voucher numbers.
 */
using System.Collections.Generic;
using System.Data;
using ShareFunc;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 依年度月份區間統計撥款的報表 (tsbReport03～08) 共用的查詢
    /// </summary>
    public static class tsbPeriodReport
    {
        /// <summary>
        /// 案件 c 的分支計畫 p2 與所屬科目 p1 (第 1 層，分支計畫代碼以其代碼開頭)
        /// </summary>
        public const string PlanJoins = @"
join codPlanCode p2 on p2.codCodeVer = c.tsbYear and p2.plnPlanCode = c.tsbPlanCode
join codPlanCode p1 on p1.codCodeVer = c.tsbYear and p1.plnLevel = 1 and c.tsbPlanCode like p1.plnPlanCode || '%'";

        /// <summary>
        /// 案件 c、分支計畫 p2、科目 p1、受款人類別 r、縣市 t，以及該年度傳票 v：
        /// v.amount 為 @startMonth～@endMonth 的撥款，v.total 為 1 月到 @endMonth 的累計，v.firstDate、v.vounos 為區間內的第一筆日期與傳票號碼
        /// </summary>
        private const string From = @"
from tsbCase c" + PlanJoins + @"
left join tsbPayeeRole r on r.tsbPayeeRoleNo = c.tsbPayeeRoleNo
left join tsbCity t on t.tsbCityName = c.tsbCityName
cross join lateral (
    select coalesce(sum(tsbAmount) filter (where extract(month from tsbVouDate) between @startMonth and @endMonth), 0) amount,
           coalesce(sum(tsbAmount) filter (where extract(month from tsbVouDate) <= @endMonth), 0) total,
           count(*) filter (where extract(month from tsbVouDate) between @startMonth and @endMonth) cnt,
           coalesce(to_char(min(tsbVouDate) filter (where extract(month from tsbVouDate) between @startMonth and @endMonth), 'YYYY/MM/DD'), '') firstDate,
           coalesce(string_agg(tsbVouNo, ',' order by tsbVouDate, tsbVoucherNo) filter (where extract(month from tsbVouDate) between @startMonth and @endMonth), '') vounos
    from tsbVoucher
    where tsbCaseNo = c.tsbCaseNo and extract(year from tsbVouDate) = @tsbYear + 1911) v
where c.tsbYear = @tsbYear";

        /// <summary>
        /// 查詢 columns，where 之後接 tail (條件、分組、排序)
        /// </summary>
        public static DataTable Select(string columns, string tail, int tsbYear, int startMonth, int endMonth, Dictionary<string, object> parameters)
        {
            // These assignments overwrite any same-named entries in the caller's dictionary.
            // tsbYear is a ROC year; the subquery adds 1911 to match voucher years, so 109 matches
            // 2020.
            parameters["@tsbYear"] = tsbYear;
            // Example: months 4 to 6 make amount the April–June payments and total the
            // January–June payments.
            parameters["@startMonth"] = startMonth;
            parameters["@endMonth"] = endMonth;
            // The text is joined as columns, from, tail, so tail must begin with a space followed
            // by and, group by or order by.
            return DBFunc.GetDataTable("select " + columns + From + tail, parameters);
        }
    }
}
