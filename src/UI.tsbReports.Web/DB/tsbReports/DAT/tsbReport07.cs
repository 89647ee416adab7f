/*
 * Lists cases of one kind that were paid within the month range, with optional plan-prefix, city
 * and payee-role filters. Subclasses change the kind and the payee column heading through the two
 * virtual properties.
 */
using System.Collections.Generic;
using System.Data;
using ShareFunc;

namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 補助案件月份區間執行表：區間內有撥款的補助案件
    /// </summary>
    public class tsbReport07
    {
        /// <summary>案件類別：1 補(捐)助</summary>
        protected virtual string Kind
        {
            get { return "1"; }
        }

        /// <summary>單位欄名</summary>
        protected virtual string PayeeColumn
        {
            get { return "受補助單位"; }
        }

        public DataTable SelectData(Dictionary<string, string> SearchValue, int tsbYear, int startMonth, int endMonth)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "@tsbKind", Kind } };
            // PayeeColumn is placed inside a double-quoted alias, so an override must not contain
            // a double quote.
            string columns = @"p2.plnPlanName as ""科目分支"", c.tsbPayeeName as """ + PayeeColumn + @""", c.tsbCaseName as ""摘要"",
    c.tsbBudget as ""核定數"", v.amount as ""執行數""";
            // The Filter results are added before the order by, which must stay last in the tail.
            string tail = " and c.tsbKind = @tsbKind and v.cnt > 0"
                + DBFunc.Filter(SearchValue, parameters, "tsbPlanCode", "c.tsbPlanCode", "prefix")
                + DBFunc.Filter(SearchValue, parameters, "tsbCityName", "c.tsbCityName")
                + DBFunc.Filter(SearchValue, parameters, "tsbPayeeRoleType", "c.tsbPayeeRoleNo")
                + " order by p2.plnPlanCode, c.tsbPayeeName, c.tsbApplyWordNum";
            return tsbPeriodReport.Select(columns, tail, tsbYear, startMonth, endMonth, parameters);
        }
    }
}
