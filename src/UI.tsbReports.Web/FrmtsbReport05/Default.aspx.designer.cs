namespace UI.tsbReports.Web.FrmtsbReport05
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pnlSearch;

        protected global::System.Web.UI.WebControls.DropDownList ddlSeasonType;

        protected global::System.Web.UI.WebControls.DropDownList ddltsbIsAudit;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfDownloadToken;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;
    }
}
