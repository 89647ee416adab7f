/*
 * Sets up one Unity container for the whole application, holding the plan code, city and payee
 * role services. Before each page runs, those services are injected into it, and the default ROC
 * year is stored at session start.
 */
using System;
using System.Web;
using System.Web.UI;
using codPlanCodeT.Interface.Service;
using codPlanCodeT.Service;
using tsbCityT.Interface.Service;
using tsbCityT.Service;
using tsbPayeeRoleT.Interface.Service;
using tsbPayeeRoleT.Service;
using Unity;

namespace UI.tsbReports.Web
{
    public class Global : HttpApplication
    {
        /// <summary>
        /// 頁面 [Dependency] 屬性所需的服務
        /// </summary>
        private static readonly IUnityContainer Container = new UnityContainer()
            .RegisterType<IcodPlanCodeService, codPlanCodeService>()
            .RegisterType<ItsbCityService, tsbCityService>()
            .RegisterType<ItsbPayeeRoleService, tsbPayeeRoleService>();

        /// <summary>
        /// 預設年度為今年的民國年
        /// </summary>
        protected void Session_Start(object sender, EventArgs e)
        {
            // ROC year is the Gregorian year minus 1911, so 2020 gives 109; basePage.DefYear reads
            // this value.
            Session["default_Year"] = DateTime.Today.Year - 1911;
        }

        /// <summary>
        /// 每個頁面執行前注入服務
        /// </summary>
        protected void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            Page page = Context.Handler as Page;
            // Non-page handlers are skipped. BuildUp fills the page's dependency properties before
            // the page's events run.
            if (page != null) Container.BuildUp(page.GetType(), page);
        }
    }
}
