<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport03.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>補助計畫預算分配與執行一覽表</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>補助計畫預算分配與執行一覽表</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            截至月份：<asp:DropDownList ID="ddlMonthType" runat="server" /><br />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
