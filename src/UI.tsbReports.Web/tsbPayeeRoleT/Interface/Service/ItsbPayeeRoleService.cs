/*
 * Contract for loading all payee roles, implemented by tsbPayeeRoleService.
 */
using System.Collections.Generic;
using tsbPayeeRoleT.Domain.DTOs;

namespace tsbPayeeRoleT.Interface.Service
{
    public interface ItsbPayeeRoleService
    {
        IEnumerable<tsbPayeeRoleDTO> SelectAllData();
    }
}
