<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Import_Show" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品入库统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowDataBound="sgv1_RowDataBound" OnSorting="sgv1_Sorting" />
    <asp:HiddenField ID="Hidden_Form_HospitalID" runat="server" />
    <asp:HiddenField ID="Hidden_Form_Con" runat="server" />
    <asp:HiddenField ID="Hidden_Form_SItem" runat="server" />
    <asp:HiddenField ID="Hidden_Form_Group" runat="server" />
    <asp:HiddenField ID="Hidden_Form_StrCondition" runat="server" />
    <asp:HiddenField ID="Hidden_Form_Stitle" runat="server" />
    <asp:HiddenField ID="Hidden_SortFlag" runat="server" />
    <asp:HiddenField ID="Hidden_Count" runat="server" Value="0" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    </form>
</body>
</html>
