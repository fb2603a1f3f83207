<%@ Page Language="C#" Inherits="Web.Stat.chart_getImage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>统计图表</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <dc:Chart ID="Chart1" runat="server" />
    </form>
</body>
</html>
