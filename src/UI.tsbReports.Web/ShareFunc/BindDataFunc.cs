/*
 * Fills a dropdown with the four seasons.
 */
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class BindDataFunc
    {
        /// <summary>
        /// 季別下拉選單：第1季到第4季
        /// </summary>
        public static void BindSeasonDDL(DropDownList ddl)
        {
            for (int season = 1; season <= 4; season++)
            {
                // Items are appended without clearing, so calling this twice lists each season
                // twice. The values are 1 to 4.
                ddl.Items.Add(new ListItem("第" + season + "季", season.ToString()));
            }
        }
    }
}
