/*
 * Declares a service whose one member returns all plan-code records as DTOs.
 */
using System.Collections.Generic;
using codPlanCodeT.Domain.DTOs;

namespace codPlanCodeT.Interface.Service
{
    public interface IcodPlanCodeService
    {
        IEnumerable<codPlanCodeDTO> SelectAllData();
    }
}
