/*
 * Loads every city name from tsbCity, ordered by the tsbCitySort column rather than by name.
 */
using System.Collections.Generic;
using System.Data;
using ShareFunc;
using tsbCityT.Domain.DTOs;
using tsbCityT.Interface.Service;

namespace tsbCityT.Service
{
    public class tsbCityService : ItsbCityService
    {
        /// <summary>
        /// 所有縣市，依排序
        /// </summary>
        public IEnumerable<tsbCityDTO> SelectAllData()
        {
            List<tsbCityDTO> result = new List<tsbCityDTO>();
            foreach (DataRow row in DBFunc.GetDataTable("select tsbCityName from tsbCity order by tsbCitySort").Rows)
            {
                // The string cast requires tsbCityName to be non-null in every row.
                result.Add(new tsbCityDTO { tsbCityName = (string)row["tsbCityName"] });
            }
            return result;
        }
    }
}
