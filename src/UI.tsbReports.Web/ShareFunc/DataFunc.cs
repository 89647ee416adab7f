/*
 * Collects a search panel's control values into the search dictionary and adds the year under
 * tsbYear.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;
using MyLibrary;

namespace ShareFunc
{
    public static class DataFunc
    {
        /// <summary>
        /// 把搜尋區塊的值放進搜尋條件，年度不為空時一併放入 tsbYear
        /// </summary>
        public static void SetSearchValue(Dictionary<string, string> searchValue, Panel panel, string year)
        {
            panel.GetControlsValue(searchValue);
            // Set after the panel values, so it overrides any control keyed tsbYear. An empty year
            // leaves any existing tsbYear entry untouched.
            if (!string.IsNullOrEmpty(year)) searchValue["tsbYear"] = year;
        }
    }
}
