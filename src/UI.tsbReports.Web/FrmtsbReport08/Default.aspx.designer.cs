namespace UI.tsbReports.Web.FrmtsbReport08
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel pnlSearch;
        protected global::System.Web.UI.WebControls.DropDownList ddlStartMonth;
        protected global::System.Web.UI.WebControls.Label lblStartMonth;
        protected global::System.Web.UI.WebControls.Label lblMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlEndMonth;
        protected global::System.Web.UI.WebControls.Label lblEndMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbPayeeRoleType;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbCityName;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbPlanCode;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfDownloadToken;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;
    }
}
