<%@ Page Language="C#" Inherits="Stat.Stat_EMRQC_MrDefects_Show" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>病历缺陷统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <asp:Button ID="btn_Chart" runat="server" Text="图表" OnClick="lb_Chart_Click" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowCreated="sgv1_RowCreated" />
    <div style="display:none">
        <asp:TextBox ID="Txt_Form_HospitalID" runat="server" />
        <asp:TextBox ID="Txt_Form_Con" runat="server" />
        <asp:TextBox ID="Txt_Form_SItem" runat="server" />
        <asp:TextBox ID="Txt_Form_Group" runat="server" />
        <asp:TextBox ID="Txt_Form_TxtCon" runat="server" />
    </div>
    <asp:HiddenField ID="h_groupName" runat="server" />
    <asp:HiddenField ID="h_ItemName" runat="server" />
    <asp:HiddenField ID="h_groupVlaue" runat="server" />
    <asp:HiddenField ID="h_ItemValue" runat="server" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    <asp:HiddenField ID="hid_ResultXml" runat="server" />
    </form>
</body>
</html>
