/*
 * Same query as tsbReport03, with the branch plan code and subject name added first.
 */
namespace DB.tsbReports.DAT
{
    /// <summary>
    /// 統合業務計畫表縣市分表：同 tsbReport03，另含計畫代碼與計畫項目
    /// </summary>
    public class tsbReport04 : tsbReport03
    {
        protected override string PlanColumns
        {
            get { return @"p2.plnPlanCode as ""plnPlanCode"", p1.plnPlanName as ""計畫項目"", "; }
        }
    }
}
