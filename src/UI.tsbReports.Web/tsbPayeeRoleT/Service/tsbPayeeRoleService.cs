/*
 * Loads every payee role from tsbPayeeRole, ordered by role number, and maps each row to a DTO.
 */
using System.Collections.Generic;
using System.Data;
using ShareFunc;
using tsbPayeeRoleT.Domain.DTOs;
using tsbPayeeRoleT.Interface.Service;

namespace tsbPayeeRoleT.Service
{
    public class tsbPayeeRoleService : ItsbPayeeRoleService
    {
        /// <summary>
        /// 所有受款人類別，依代碼排序
        /// </summary>
        public IEnumerable<tsbPayeeRoleDTO> SelectAllData()
        {
            List<tsbPayeeRoleDTO> result = new List<tsbPayeeRoleDTO>();
            foreach (DataRow row in DBFunc.GetDataTable("select tsbPayeeRoleNo, tsbPayeeRoleName from tsbPayeeRole order by tsbPayeeRoleNo").Rows)
            {
                // Both columns are cast directly to string, so a NULL in either throws
                // InvalidCastException instead of yielding null.
                result.Add(new tsbPayeeRoleDTO { tsbPayeeRoleNo = (string)row["tsbPayeeRoleNo"], tsbPayeeRoleName = (string)row["tsbPayeeRoleName"] });
            }
            return result;
        }
    }
}
