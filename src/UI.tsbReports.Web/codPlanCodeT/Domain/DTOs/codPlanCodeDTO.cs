/*
 * Holds one plan-code row. plnLevel drives indentation in the dropdown builders, and codCodeVer
 * drives filtering by version.
 */
namespace codPlanCodeT.Domain.DTOs
{
    /// <summary>
    /// 計畫科目
    /// </summary>
    public class codPlanCodeDTO
    {
        public int codCodeVer { get; set; }
        public string plnPlanCode { get; set; }
        public string plnPlanName { get; set; }
        public int plnLevel { get; set; }
    }
}
