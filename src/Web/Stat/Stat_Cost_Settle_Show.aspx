<%@ Page Language="C#" Inherits="Web.Stat.Stat_Cost_Settle_Show" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院病人费用结算统计结果</title>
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
