<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Sale_Bottom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>药品销售统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowCreated="sgv1_RowCreated" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    </form>
</body>
</html>
