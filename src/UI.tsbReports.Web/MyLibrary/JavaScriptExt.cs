/*
 * Shows a browser alert on the current page, going through ScriptManager when the page has one so
 * partial postbacks also get it.
 */
using System.Web;
using System.Web.UI;

namespace MyLibrary
{
    public static class JavaScriptExt
    {
        /// <summary>
        /// 在目前頁面輸出 alert 訊息
        /// </summary>
        public static void Alert(string message)
        {
            // Must be called while a Page is handling the request; otherwise this cast fails.
            Page page = (Page)HttpContext.Current.Handler;
            // The true argument adds the surrounding quotes, and the message text is escaped for
            // JavaScript.
            string script = "alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");";
            // Type and key are fixed, so only the first alert registered in a request is emitted.
            if (ScriptManager.GetCurrent(page) != null)
                ScriptManager.RegisterStartupScript(page, typeof(JavaScriptExt), "alert", script, true);
            else
                page.ClientScript.RegisterStartupScript(typeof(JavaScriptExt), "alert", script, true);
        }
    }
}
