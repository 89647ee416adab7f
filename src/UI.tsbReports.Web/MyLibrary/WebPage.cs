/*
 * Keeps one settings object per model type and page name in the session. It is created on first
 * use, so later calls in the same session get the same instance.
 */
using System.Web;

namespace MyLibrary
{
    public static class WebPage
    {
        /// <summary>
        /// 取得頁面設定，依頁面名稱存於 Session，第一次取用時建立預設值
        /// </summary>
        public static T GetPageSettingsByModel<T>(string pageName) where T : class, new()
        {
            // Including the type's full name lets two models use the same page name without
            // colliding.
            string key = "PageSetting_" + typeof(T).FullName + "_" + pageName;
            T setting = HttpContext.Current.Session[key] as T;
            if (setting == null)
            {
                setting = new T();
                HttpContext.Current.Session[key] = setting;
            }
            return setting;
        }
    }
}
