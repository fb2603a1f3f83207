<%@ Page Language="C#" Inherits="Stat.index" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel2" runat="server" GroupingText="收视统计">
        </asp:Panel>
        <asp:Panel ID="Panel3" runat="server" GroupingText="下载统计">
        </asp:Panel>
    </form>
</body>
</html>
