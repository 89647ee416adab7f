<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport07.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>補助案件執行表</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>補助案件執行表</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            <asp:Label ID="lblStartMonth" runat="server" Text="月份：" /><asp:DropDownList ID="ddlStartMonth" runat="server" /><asp:Label ID="lblMonth" runat="server" Text="月～" /><asp:DropDownList ID="ddlEndMonth" runat="server" /><asp:Label ID="lblEndMonth" runat="server" Text="月" /><br />
            受款人類別：<asp:DropDownList ID="ddltsbPayeeRoleType" runat="server" /><br />
            縣市：<asp:DropDownList ID="ddltsbCityName" runat="server" /><br />
            計畫科目：<asp:DropDownList ID="ddltsbPlanCode" runat="server" /><br />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
