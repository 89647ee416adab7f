<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmtsbReport01.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>委託辦理計畫(事項)經費報告表</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>委託辦理計畫(事項)經費報告表</h3>
        <asp:Panel ID="pnlSearch" runat="server">
            日期：<asp:TextBox ID="txtStartDate" runat="server" /><asp:Label ID="lblDate" runat="server" Text="～" /><asp:TextBox ID="txtEndDate" runat="server" />
            <asp:Label ID="lblSample" runat="server" Text="(例：115/01/01)" /><br />
            預算組室：<asp:DropDownList ID="ddltsbBgtUnitNo" runat="server" DataTextField="Text" DataValueField="Value" /><br />
            動支編號：<asp:TextBox ID="txttsbApplyWordNum" runat="server" /><br />
            承辦組室：<asp:DropDownList ID="ddltsbMarkUnitNo" runat="server" DataTextField="Text" DataValueField="Value" /><br />
            承辦人：<asp:TextBox ID="txttsbMarkUserNo" runat="server" /><br />
            是否通過：<asp:DropDownList ID="ddltsbPassFlag" runat="server" /><br />
            是否審核：<asp:DropDownList ID="ddltsbIsAudit" runat="server">
                <asp:ListItem Value="" Text="....." />
                <asp:ListItem Value="1" Text="是" />
                <asp:ListItem Value="0" Text="否" />
            </asp:DropDownList><br />
            計畫科目：<asp:DropDownList ID="ddltsbPlanCode" runat="server" DataTextField="Text" DataValueField="Value" /><br />
            用途別：<asp:DropDownList ID="ddltsbOutlayCode" runat="server" DataTextField="Text" DataValueField="Value" /><br />
            受款人：<asp:TextBox ID="txttsbPayeeName" runat="server" /><br />
        </asp:Panel>
        <asp:Button ID="btnCover" runat="server" Text="封面" OnClick="btnCover_Click" />
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <asp:Button ID="btnShowGrid" runat="server" Text="顯示附件" OnClick="btnExport_Click" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="附件" HeaderText="附件" />
                <asp:HyperLinkField DataTextField="檔名" DataNavigateUrlFields="連結" HeaderText="檔名" Target="_blank" />
            </Columns>
        </asp:GridView>
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
