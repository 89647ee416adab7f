/*
 * Reads every row of codPlanCode into DTOs, ordered by version and then by code, for
 * codPlanCodeDAO to filter by version.
 */
using System.Collections.Generic;
using System.Data;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.Service;
using ShareFunc;

namespace codPlanCodeT.Service
{
    public class codPlanCodeService : IcodPlanCodeService
    {
        /// <summary>
        /// 所有年度的計畫科目，依年度、代碼排序
        /// </summary>
        public IEnumerable<codPlanCodeDTO> SelectAllData()
        {
            List<codPlanCodeDTO> result = new List<codPlanCodeDTO>();
            foreach (DataRow row in DBFunc.GetDataTable("select codCodeVer, plnPlanCode, plnPlanName, plnLevel from codPlanCode order by codCodeVer, plnPlanCode").Rows)
            {
                // The direct casts mean each column must be non-null and of exactly the cast type.
                // Otherwise the cast throws InvalidCastException.
                result.Add(new codPlanCodeDTO
                {
                    codCodeVer = (int)row["codCodeVer"],
                    plnPlanCode = (string)row["plnPlanCode"],
                    plnPlanName = (string)row["plnPlanName"],
                    plnLevel = (int)row["plnLevel"]
                });
            }
            return result;
        }
    }
}
