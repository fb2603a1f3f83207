<%@ Page Language="C#" Inherits="Stat.Stat_EMRQC_Workload_Show" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>质控工作量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    <asp:HiddenField ID="hid_ResultXml" runat="server" />
    </form>
</body>
</html>
