<%@ Page Language="C#" Inherits="Web.Stat.Stat_Materl_Import_Show" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>物资入库统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <asp:RadioButtonList ID="ck_Data" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="ck_Data_SelectedIndexChanged">
        <asp:ListItem Value="fee" Selected="True">金额</asp:ListItem>
        <asp:ListItem Value="count">笔数</asp:ListItem>
    </asp:RadioButtonList>
    <asp:LinkButton ID="lb_Chart" runat="server" Text="图表" OnClick="lb_Chart_Click" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowDataBound="sgv1_RowDataBound" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    <asp:HiddenField ID="h_groupName" runat="server" />
    <asp:HiddenField ID="h_ItemName" runat="server" />
    <asp:HiddenField ID="h_groupVlaue" runat="server" />
    <asp:HiddenField ID="h_ItemValue" runat="server" />
    <div style="display:none">
        <asp:TextBox ID="tb_Form_HospitalID" runat="server" />
        <asp:TextBox ID="tb_Form_Con" runat="server" />
        <asp:TextBox ID="tb_Form_SItem" runat="server" />
        <asp:TextBox ID="tb_Form_Group" runat="server" />
        <asp:TextBox ID="tb_Form_StrCondition" runat="server" />
    </div>
    </form>
</body>
</html>
