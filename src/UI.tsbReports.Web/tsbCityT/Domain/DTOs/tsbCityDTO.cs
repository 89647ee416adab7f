/*
 * Carries one city name as read from the tsbCity table.
 */
namespace tsbCityT.Domain.DTOs
{
    /// <summary>
    /// 縣市
    /// </summary>
    public class tsbCityDTO
    {
        public string tsbCityName { get; set; }
    }
}
