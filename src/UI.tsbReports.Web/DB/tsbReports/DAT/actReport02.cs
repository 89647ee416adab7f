using System.Collections.Generic;
using System.Data;
using ShareFunc;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 會計動支明細：依傳票日期區間與搜尋條件
    /// </summary>
    public class actReport02
    {
        /// <summary>
        /// StartDate、EndDate 為西元日期 yyyy/MM/dd，空白時不限
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> SearchValue, int acmYear)
        {
            // Only @acmYear is bound here; Filter adds to the same dictionary.
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@acmYear", acmYear } };
            // Plans are matched within the same year's code version. A missing plan leaves the
            // name empty rather than dropping the record.
            string sql = @"select a.acmWordNum as ""動支編號"", to_char(a.acmDate, 'YYYY/MM/DD') as ""傳票日期"", coalesce(p.plnPlanName, '') as ""計畫科目名稱"",
    a.acmSummary as ""摘要"", a.acmVendor as ""廠商名稱"", a.acmWorkUserNo as ""承辦人"", a.actBuyKind as ""採購類別"", a.tsbCityName as ""縣市"",
    a.acmApproved as ""核定金額"", a.acmPaid as ""支付數""
from acmRecord a
left join codPlanCode p on p.codCodeVer = a.acmYear and p.plnPlanCode = a.plnPlanCode
where a.acmYear = @acmYear"
                + DBFunc.Filter(SearchValue, parameters, "acmWordNum", "a.acmWordNum", "like")
                + DBFunc.Filter(SearchValue, parameters, "acmWorkUserNo", "a.acmWorkUserNo", "like")
                + DBFunc.Filter(SearchValue, parameters, "actBuyKind", "a.actBuyKind")
                + DBFunc.Filter(SearchValue, parameters, "tsbCityName", "a.tsbCityName")
                + DBFunc.Filter(SearchValue, parameters, "StartDate", "to_char(a.acmDate, 'YYYY/MM/DD')", ">=")
                + DBFunc.Filter(SearchValue, parameters, "EndDate", "to_char(a.acmDate, 'YYYY/MM/DD')", "<=");
            // Date bounds are compared against 'YYYY/MM/DD' text, which sorts like the dates
            // because every part is zero-padded; for example, month 03 sorts before 11. Rows come
            // back by date, then number.
            return DBFunc.GetDataTable(sql + " order by a.acmDate, a.acmWordNum", parameters);
        }
    }
}
