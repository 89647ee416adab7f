<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.dorreTor.Web.FrmactReport01.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>會計動支追蹤表</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>會計動支追蹤表</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            動支編號：<asp:TextBox ID="txtacmWordNum" runat="server" /><br />
            類型：<asp:DropDownList ID="ddlType" runat="server" /><br />
            計畫科目：<asp:DropDownList ID="ddlplnPlanCode" runat="server" /><br />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
