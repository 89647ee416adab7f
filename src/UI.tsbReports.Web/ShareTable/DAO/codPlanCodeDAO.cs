/*
 * Fetches the plan codes of one code version. It loads every version through codPlanCodeService
 * and filters in memory, keeping the service's version-then-code order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Service;

namespace ShareTable.DAO
{
    /// <summary>
    /// 計畫科目的資料存取
    /// </summary>
    public class codPlanCodeDAO : IDisposable
    {
        /// <summary>
        /// 該年度的計畫科目，依代碼排序
        /// </summary>
        public List<codPlanCodeDTO> getList(short codCodeVer)
        {
            return new codPlanCodeService().SelectAllData().Where(x => x.codCodeVer == codCodeVer).ToList();
        }

        /// <summary>
        /// 每次查詢自行開關連線，沒有持有的資源
        /// </summary>
        public void Dispose()
        {
        }
    }
}
