<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="UI.tsbReports.Web.FrmactReport02.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>會計動支明細</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>會計動支明細</h3>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:Panel ID="pnlSearch" runat="server">
            動支編號：<asp:TextBox ID="txtacmWordNum" runat="server" /><br />
            傳票日期：<asp:TextBox ID="txtStartDate" runat="server" />～<asp:TextBox ID="txtEndDate" runat="server" /><br />
            承辦人：<asp:TextBox ID="txtacmWorkUserNo" runat="server" /><br />
            採購類別：<asp:DropDownList ID="ddlactBuyKind" runat="server">
                <asp:ListItem Value="" Text="....." />
                <asp:ListItem Value="1" Text="工程" />
                <asp:ListItem Value="2" Text="財物" />
                <asp:ListItem Value="3" Text="勞務" />
            </asp:DropDownList><br />
            縣市：<asp:DropDownList ID="ddltsbCityName" runat="server">
                <asp:ListItem Value="" Text="....." />
                <asp:ListItem Value="宜蘭縣" Text="宜蘭縣" />
                <asp:ListItem Value="新竹縣" Text="新竹縣" />
                <asp:ListItem Value="苗栗縣" Text="苗栗縣" />
                <asp:ListItem Value="彰化縣" Text="彰化縣" />
                <asp:ListItem Value="南投縣" Text="南投縣" />
                <asp:ListItem Value="雲林縣" Text="雲林縣" />
                <asp:ListItem Value="嘉義縣" Text="嘉義縣" />
                <asp:ListItem Value="屏東縣" Text="屏東縣" />
                <asp:ListItem Value="台東縣" Text="台東縣" />
                <asp:ListItem Value="花蓮縣" Text="花蓮縣" />
                <asp:ListItem Value="澎湖縣" Text="澎湖縣" />
                <asp:ListItem Value="基隆市" Text="基隆市" />
                <asp:ListItem Value="新竹市" Text="新竹市" />
                <asp:ListItem Value="嘉義市" Text="嘉義市" />
                <asp:ListItem Value="新北市" Text="新北市" />
                <asp:ListItem Value="台北市" Text="台北市" />
                <asp:ListItem Value="桃園市" Text="桃園市" />
                <asp:ListItem Value="台中市" Text="台中市" />
                <asp:ListItem Value="台南市" Text="台南市" />
                <asp:ListItem Value="高雄市" Text="高雄市" />
                <asp:ListItem Value="金門縣" Text="金門縣" />
                <asp:ListItem Value="連江縣" Text="連江縣" />
            </asp:DropDownList><br />
        </asp:Panel>
        <asp:Button ID="btnExport" runat="server" Text="匯出" OnClick="btnExport_Click" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:Button ID="btnPage" runat="server" Text="查詢" OnClick="btnPage_Click" />
                <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="true" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <script type="text/javascript">
            //查詢結果更新後捲到結果
            function upCallBack() {
                document.getElementById("<%= GridView1.ClientID %>") && document.getElementById("<%= GridView1.ClientID %>").scrollIntoView();
            }
        </script>
        <input type="hidden" id="hdfDownloadToken" runat="server" />
        <input type="hidden" id="hdfMenuID" runat="server" />
    </form>
</body>
</html>
