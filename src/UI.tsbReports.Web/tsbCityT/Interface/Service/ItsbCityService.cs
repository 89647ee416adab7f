/*
 * Contract for loading all cities, implemented by tsbCityService over the tsbCity table.
 */
using System.Collections.Generic;
using tsbCityT.Domain.DTOs;

namespace tsbCityT.Interface.Service
{
    public interface ItsbCityService
    {
        IEnumerable<tsbCityDTO> SelectAllData();
    }
}
