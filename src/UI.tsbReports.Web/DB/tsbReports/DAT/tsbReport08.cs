/*
 * Reuses tsbReport07 for kind 2 cases and labels the payee column as the commissioned unit.
 */
namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 委辦案件月份區間執行表：同 tsbReport07，取委辦案件
    /// </summary>
    public class tsbReport08 : tsbReport07
    {
        protected override string Kind
        {
            get { return "2"; }
        }

        protected override string PayeeColumn
        {
            get { return "受委辦單位"; }
        }
    }
}
