/*
 * Builds a list of dropdown items for all departments in codDepart, ordered by department number.
 * Each item's text is the name and its value is the number.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using ShareFunc;

namespace ShareController.Controller
{
    public class DepartNameController
    {
        /// <summary>
        /// 所有組室的選單，值為組室代碼
        /// </summary>
        public List<ListItem> GetAllList(bool withoutEmptyItem)
        {
            List<ListItem> result = new List<ListItem>();
            // The optional leading placeholder has an empty value, so choosing it means no
            // department.
            if (!withoutEmptyItem) result.Add(new ListItem(".....", ""));
            foreach (DataRow row in DBFunc.GetDataTable("select depUnitNo, depUnitName from codDepart order by depUnitNo").Rows)
            {
                result.Add(new ListItem(row["depUnitName"].ToString(), row["depUnitNo"].ToString()));
            }
            return result;
        }
    }
}
