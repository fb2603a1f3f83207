<%@ Page Language="C#" Inherits="Stat.Stat_Drug_Dosage_ByManufacturer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>药品用量统计（按生产厂家）</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
