<%@ Page Language="C#" Inherits="Web.Stat.Pat_asylumPatient_Show" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>住院病人明细</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <h3>住院病人明细</h3>
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" AllowPaging="true" PageSize="20" OnPageIndexChanging="sgv1_PageIndexChanging" />
    </form>
</body>
</html>
