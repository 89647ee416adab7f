<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport04.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>統合業務計畫表-縣市分表</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>統合業務計畫表-縣市分表</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            截至月份：<asp:DropDownList ID="ddlMonthType" runat="server" /><br />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
