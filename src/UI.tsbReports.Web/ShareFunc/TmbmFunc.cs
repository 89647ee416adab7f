/*
 * Rebuilds a plan-code dropdown from a DataTable with plnPlanCode, plnPlanName and plnLevel
 * columns, then restores a selection.
 */
using System.Data;
using System.Web.UI.WebControls;

namespace ShareFunc
{
    public static class TmbmFunc
    {
        /// <summary>
        /// 計畫科目下拉選單，文字為 [代碼] 名稱，第二層縮排
        /// </summary>
        public static void BindPlanDDL(DropDownList ddl, DataTable data, string selectedValue, string emptyText, bool hasEmptyItem)
        {
            ddl.Items.Clear();
            if (hasEmptyItem) ddl.Items.Add(new ListItem(emptyText, ""));
            foreach (DataRow row in data.Rows)
            {
                string text = "[" + row["plnPlanCode"] + "] " + row["plnPlanName"];
                // Only level 2 gets one full-width space. A null or non-numeric level converts to
                // 0 and is not indented.
                if (DBConvert.ToInt(row["plnLevel"], 0) == 2) text = "　" + text;
                ddl.Items.Add(new ListItem(text, row["plnPlanCode"].ToString()));
            }
            // The selection is applied only if an item with that value exists; otherwise none is
            // set here.
            if (ddl.Items.FindByValue(selectedValue) != null) ddl.SelectedValue = selectedValue;
        }
    }
}
