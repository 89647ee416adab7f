<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport05.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>補助案件季報</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>補助案件季報</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            季別：<asp:DropDownList ID="ddlSeasonType" runat="server" /><br />
            是否審核：<asp:DropDownList ID="ddltsbIsAudit" runat="server" /><br />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
