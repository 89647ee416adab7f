/*
 * Loads the outlay codes of one code version that fall under a given code and level, and turns
 * them into dropdown items. The code can optionally be shown in each item's text.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using ShareFunc;

namespace ShareController.Controller
{
    public class OutlayCodeController
    {
        /// <summary>
        /// 該年度 outlayCode 之下 (代碼以其開頭) maxLevel 層以內的用途別選單
        /// </summary>
        public List<ListItem> GetListByOutlayCode(int codCodeVer, string outlayCode, bool withoutEmptyItem, bool withoutCode, int maxLevel)
        {
            // The pattern appends % to outlayCode, so "5" matches 5, 51 and 512, and an empty
            // outlayCode matches every code within maxLevel. All three values are bound as
            // parameters.
            DataTable table = DBFunc.GetDataTable(
                "select outOutlayCode, outOutlayName from codOutlayCode where codCodeVer = @codCodeVer and outOutlayCode like @outlayCode || '%' and outLevel <= @maxLevel order by outOutlayCode",
                new Dictionary<string, object> { { "@codCodeVer", codCodeVer }, { "@outlayCode", outlayCode }, { "@maxLevel", maxLevel } });
            List<ListItem> result = new List<ListItem>();
            if (!withoutEmptyItem) result.Add(new ListItem(".....", ""));
            foreach (DataRow row in table.Rows)
            {
                string code = row["outOutlayCode"].ToString();
                // With withoutCode false, code 512 named X gives the text "[512] X". The item
                // value is always the bare code.
                result.Add(new ListItem((withoutCode ? "" : "[" + code + "] ") + row["outOutlayName"], code));
            }
            return result;
        }
    }
}
