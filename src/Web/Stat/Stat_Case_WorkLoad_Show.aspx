<%@ Page Language="C#" Inherits="Web.Stat.Stat_Case_WorkLoad_Show" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>归档工作量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    </form>
</body>
</html>
