/*
 * Copies values between a panel's search controls and a dictionary, in either direction. Both
 * directions use the same recursive search over the panel's descendants and the same key. A
 * dictionary filled by GetControlsValue can therefore be passed back to SetControlsValue to
 * restore the form.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyLibrary
{
    /// <summary>
    /// 搜尋區塊的值與 Dictionary 互轉，key 為控制項 ID 去掉 txt/ddl 前綴
    /// </summary>
    public static class PanelExt
    {
        public static void GetControlsValue(this Panel panel, Dictionary<string, string> values)
        {
            foreach (Control control in SearchControls(panel))
            {
                TextBox textBox = control as TextBox;
                // Text boxes give their trimmed text. Every other control found is a ListControl
                // and gives its selected value. A later control with the same key overwrites an
                // earlier one.
                values[Key(control.ID)] = textBox != null ? textBox.Text.Trim() : ((ListControl)control).SelectedValue;
            }
        }

        public static void SetControlsValue(this Panel panel, Dictionary<string, string> values)
        {
            foreach (Control control in SearchControls(panel))
            {
                string value;
                if (!values.TryGetValue(Key(control.ID), out value)) continue;
                TextBox textBox = control as TextBox;
                if (textBox != null)
                {
                    textBox.Text = value;
                    continue;
                }
                ListControl list = (ListControl)control;
                // A value not found among the list's items is skipped, so the current selection
                // stays unchanged.
                if (list.Items.FindByValue(value) != null) list.SelectedValue = value;
            }
        }

        private static string Key(string id)
        {
            // Only a leading txt or ddl is removed, so txtYear and ddlYear both map to the key
            // Year.
            return id.StartsWith("txt") || id.StartsWith("ddl") ? id.Substring(3) : id;
        }

        private static IEnumerable<Control> SearchControls(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // A matching control is yielded before its own children. Controls without an ID
                // are not yielded, but their children are still searched.
                if ((control is TextBox || control is ListControl) && !string.IsNullOrEmpty(control.ID)) yield return control;
                foreach (Control child in SearchControls(control)) yield return child;
            }
        }
    }
}
