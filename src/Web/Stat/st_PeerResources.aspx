<%@ Page Language="C#" Inherits="Stat.st_PeerResources" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>节点资源统计</title>
</head>
<body>
    <form id="Form1" runat="server">
    <asp:Panel ID="Panel1" runat="server">
        <asp:Label ID="_lbTitle" runat="server" Text="节点资源统计" Font-Bold="true" />
    </asp:Panel>
    <asp:DataGrid ID="_dgrid" runat="server" CellPadding="4" />
    </form>
</body>
</html>
