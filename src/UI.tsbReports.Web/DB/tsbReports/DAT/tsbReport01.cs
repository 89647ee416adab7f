/*
 * Produces the commissioned-work report rows. A fixed column list runs through the shared case
 * query with case kind 2 and an empty money type, so every voucher in the date range counts. Rows
 * are sorted by year, subject, branch plan and expenditure number.
 */
using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 委託辦理計畫(事項)經費報告表
    /// </summary>
    public class tsbReport01 : tsbCaseReport
    {
        /// <summary>
        /// 保留數 is budget minus paid minus prepaid, e.g. 100000 − 60000 − 10000 = 30000. Each Y/N or
        /// coded field becomes a pair or set of check columns, with 'V' in the matching one; any
        /// other value leaves the whole group blank. Null dates become empty text, and 合計 repeats
        /// the contract budget.
        /// </summary>
        private const string Columns = @"
    c.tsbYear as ""用途別年度"", p1.plnPlanName as ""科目"", p2.plnPlanName as ""分支計畫名稱"", coalesce(o.outOutlayName, '') as ""用途別名稱"",
    c.tsbCityName as ""縣市"", c.tsbPayeeName as ""接受委託單位或個人名稱"", c.tsbApplyWordNum as ""動支編號"", coalesce(d.depUnitName, '') as ""組室"",
    c.tsbMarkUserNo as ""承辦人"", c.tsbCaseName as ""委託辦理事項"", c.tsbHostName as ""主持人"", c.tsbNoContract as ""無合約金額"", c.tsbBudget as ""合約金額"",
    coalesce(to_char(c.tsbContractDate, 'YYYY/MM/DD'), '') as ""訂約日期"", coalesce(to_char(c.tsbPlanEndDate, 'YYYY/MM/DD'), '') as ""預定完成時間"",
    coalesce(to_char(c.tsbRealEndDate, 'YYYY/MM/DD'), '') as ""實際完成時間"", c.tsbPeriod as ""計畫執行期間"",
    v.paid as ""實現數"", v.prepaid as ""應付數"", c.tsbBudget - v.paid - v.prepaid as ""保留數"", c.tsbBudget as ""合計"",
    case when c.tsbGpaFlag = 'Y' then 'V' else '' end as ""按政府採購法辦理Y"", case when c.tsbGpaFlag = 'N' then 'V' else '' end as ""按政府採購法辦理N"",
    case when c.tsbEntrustType = '1' then 'V' else '' end as ""行政及政策類"", case when c.tsbEntrustType = '2' then 'V' else '' end as ""科學及技術類"",
    case when c.tsbEntrustType = '3' then 'V' else '' end as ""其他委託事項"",
    case when c.tsbReportFlag = 'Y' then 'V' else '' end as ""報告Y"", case when c.tsbReportFlag = 'N' then 'V' else '' end as ""報告N"",
    case when c.tsbReviewFlag = 'Y' then 'V' else '' end as ""評審Y"", case when c.tsbReviewFlag = 'N' then 'V' else '' end as ""評審N"",
    case when c.tsbReportUse = '1' then 'V' else '' end as ""存參"", case when c.tsbReportUse = '2' then 'V' else '' end as ""納入計畫實施"",
    case when c.tsbReportUse = '3' then 'V' else '' end as ""其他"",
    case when c.tsbCheckFlag = 'Y' then 'V' else '' end as ""是否派員就地抽查Y"", case when c.tsbCheckFlag = 'N' then 'V' else '' end as ""是否派員就地抽查N"",
    c.tsbFileCode as ""是否派員就地抽查檔案上傳附件代碼"", v.dates as ""日期"", v.vounos as ""傳票號碼"", v.revnos as ""沖轉號碼"",
    c.tsbNoContractMemo as ""無簽約原因"", c.tsbLateContractMemo as ""訂約日期超過當年度0630者之原因"", c.tsbLateEndMemo as ""完成時間若超過當年度1231者之原因"",
    c.tsbNoGpaMemo as ""按政府採購法辦理選否之原因"", c.tsbNoReportMemo as ""有無報告選無之原因"", c.tsbNoReviewMemo as ""有無評審選無之原因"",
    c.tsbReportUseMemo as ""委託事項報告處理選存參或其他之原因"", c.tsbNoCheckMemo as ""是否派員就地抽查選否之備註""";

        /// <summary>
        /// 委辦案件，依用途別年度、科目、分支計畫排序；startDate、endDate 為西元日期 yyyy/MM/dd
        /// </summary>
        public DataTable SelectData(Dictionary<string, string> SearchValue, int tsbYear, string startDate, string endDate, string passFlag)
        {
            // Aliases p1, p2, o, d and v come from the shared from clause, so the column and sort
            // expressions depend on them.
            return SelectCases(Columns, "c.tsbYear, p1.plnPlanCode, p2.plnPlanCode, c.tsbApplyWordNum", "2", SearchValue, tsbYear, startDate, endDate, passFlag, "");
        }
    }
}
