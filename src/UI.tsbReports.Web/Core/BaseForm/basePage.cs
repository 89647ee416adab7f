/*
 * Base for report pages. It exposes the session's default year, search conditions kept in
 * ViewState so they survive postbacks, paging info that lives only for the current request, and a
 * query-string wrapper built from the request.
 */
using System.Collections.Generic;
using Core.Model;
using ToolsFun;

namespace Core.BaseForm
{
    /// <summary>
    /// 報表頁面的基底頁
    /// </summary>
    public class basePage : System.Web.UI.Page
    {
        /// <summary>
        /// 預設年度(民國年)，由 Session["default_Year"] 取得
        /// </summary>
        public int DefYear
        {
            // Global.Session_Start stores this value when a session begins.
            get { return Session["default_Year"].atoi(); }
        }

        /// <summary>
        /// 搜尋條件，存於 ViewState，不會是 null
        /// </summary>
        public Dictionary<string, string> SearchValue
        {
            get
            {
                // Creates and stores an empty dictionary on first read, so the getter never
                // returns null and callers can add keys directly.
                if (ViewState["SearchValue"] == null) ViewState["SearchValue"] = new Dictionary<string, string>();
                return (Dictionary<string, string>)ViewState["SearchValue"];
            }
            // Assigning null stores an empty dictionary instead, which keeps the non-null rule.
            set { ViewState["SearchValue"] = value ?? new Dictionary<string, string>(); }
        }

        /// <summary>
        /// 分頁資訊
        /// </summary>
        public PageBar PageBar { get; set; }

        /// <summary>
        /// 網址的查詢字串
        /// </summary>
        public MyLibrary.QueryString QueryString
        {
            // A new wrapper is built on every access.
            get { return new MyLibrary.QueryString(Request.QueryString); }
        }
    }
}
