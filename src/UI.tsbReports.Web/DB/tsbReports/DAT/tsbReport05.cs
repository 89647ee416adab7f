/*
 * Lists subsidy cases with at least one voucher in the month range, showing range amount, running
 * total and voucher numbers. An audit state can narrow the list, and rows are ordered by payee
 * role, payee and number.
 */
using System.Collections.Generic;
using System.Data;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補助案件季報：該季有撥款的案件，依受補助單位類別排序
    /// </summary>
    public class tsbReport05
    {
        /// <summary>
        /// auditType 不為空時只取該審核狀態的案件
        /// </summary>
        public DataTable SelectData(int tsbYear, int startMonth, int endMonth, string auditType)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string columns = @"coalesce(r.tsbPayeeRoleName, '') as ""受補助單位類別"", c.tsbPayeeRoleNo as ""受補助單位類別代碼"",
    c.tsbPayeeName as ""受補助單位"", v.firstDate as ""補助日期"", v.amount as ""本季金額"", to_char(c.tsbApplyDate, 'YYYY/MM/DD') as ""核准日期"",
    v.total as ""累計金額"", c.tsbCaseName as ""補助事項或支出用途"", p1.plnPlanName as ""列支科目名稱"", v.vounos as ""傳票號碼"", c.tsbCityName as ""縣市別""";
            // v.cnt counts vouchers in the month range, so cases paid only in earlier months are
            // left out.
            string tail = " and c.tsbKind = '1' and v.cnt > 0";
            if (!string.IsNullOrEmpty(auditType))
            {
                tail += " and c.tsbIsAudit = @auditType";
                parameters["@auditType"] = auditType;
            }
            // The ordering is appended after the optional condition because it must close the
            // tail.
            tail += " order by c.tsbPayeeRoleNo, c.tsbPayeeName, c.tsbApplyWordNum";
            return tsbPeriodReport.Select(columns, tail, tsbYear, startMonth, endMonth, parameters);
        }
    }
}
