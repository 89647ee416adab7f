/*
 * Builds and runs one query over a year's expenditure records, joined to plan names of the same
 * code version. The query is narrowed by optional number and plan-prefix search values and by one
 * of three report types, and ordered by voucher date, then number.
 */
using System.Collections.Generic;
using System.Data;
using ShareFunc;

namespace DB.dorreTor.DAT
{
    /// <summary>
    /// 會計動支追蹤表：類型 1 暫付數仍有餘額、2 未結案件、3 已決標未結案件
    /// </summary>
    public class actReport01
    {
        public DataTable SelectData(Dictionary<string, string> SearchValue, int acmYear)
        {
            // DBFunc.Filter receives this same dictionary, so any parameters it adds travel with
            // the query.
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@acmYear", acmYear } };
            // The left join keeps records that have no matching plan code and shows an empty name
            // for them. The balance columns are computed per row, e.g. approved 1000 and paid 700
            // give 未核銷金額 300.
            string sql = @"select to_char(a.acmDate, 'YYYY/MM/DD') as ""傳票日期"", coalesce(p.plnPlanName, '') as ""計畫科目名稱"", a.acmWordNum as ""動支編號"",
    a.acmSummary as ""摘要"", a.acmVendor as ""廠商名稱"", a.acmApproved as ""核定金額"", a.acmPaid as ""支付數"", a.acmPrepaid as ""預撥金額"",
    a.acmPrepaid - a.acmPrepaidOff as ""預撥餘額"", a.acmApproved - a.acmPaid as ""未核銷金額""
from acmRecord a
left join codPlanCode p on p.codCodeVer = a.acmYear and p.plnPlanCode = a.plnPlanCode
where a.acmYear = @acmYear"
                + DBFunc.Filter(SearchValue, parameters, "acmWordNum", "a.acmWordNum", "like")
                + DBFunc.Filter(SearchValue, parameters, "plnPlanCode", "a.plnPlanCode", "prefix");
            string type;
            // A missing Type key leaves type null. Null matches no case below, so every record of
            // the year is returned.
            SearchValue.TryGetValue("Type", out type);
            switch (type)
            {
                case "1":
                    // Example: prepaid 500 with 200 written off leaves 300, so the record is kept.
                    // Fully written-off records drop out.
                    sql += " and a.acmPrepaid - a.acmPrepaidOff > 0";
                    break;
                case "2":
                    sql += " and a.acmClosed = '0'";
                    break;
                case "3":
                    sql += " and a.acmAwarded = '1' and a.acmClosed = '0'";
                    break;
            }
            return DBFunc.GetDataTable(sql + " order by a.acmDate, a.acmWordNum", parameters);
        }
    }
}
