<%@ Page Language="C#" Inherits="Stat.st_AudienceRating" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>收视统计</title>
</head>
<body>
    <form id="Form1" runat="server">
    <asp:Panel ID="Panel1" runat="server">
        <asp:Label ID="Label3" runat="server" Text="节目收视时长统计" Font-Bold="true" />
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    </asp:Panel>
    <p><asp:Label ID="Label1" runat="server" /></p>
    <asp:DataGrid ID="DataGrid1" runat="server" CellPadding="4" />
    </form>
</body>
</html>
