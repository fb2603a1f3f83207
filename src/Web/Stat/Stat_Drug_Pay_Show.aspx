<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_PayShow" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>药品采购发票统计结果</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    </form>
</body>
</html>
