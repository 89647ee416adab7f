namespace UI.tsbReports.Web.FrmtsbReport02
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel pnlSearch;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.Label lblDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.Label lblSample;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbBgtUnitNo;
        protected global::System.Web.UI.WebControls.TextBox txttsbApplyWordNum;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbMarkUnitNo;
        protected global::System.Web.UI.WebControls.TextBox txttsbMarkUserNo;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbPassFlag;
        protected global::System.Web.UI.WebControls.DropDownList ddlMoneyType;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbIsAudit;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbPlanCode;
        protected global::System.Web.UI.WebControls.DropDownList ddltsbOutlayCode;
        protected global::System.Web.UI.WebControls.TextBox txttsbPayeeName;
        protected global::System.Web.UI.WebControls.Button btnCover;
        protected global::System.Web.UI.WebControls.Button btnExport;
        protected global::System.Web.UI.WebControls.Button btnShowGrid;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfDownloadToken;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
