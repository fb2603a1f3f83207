<%@ Page Language="C#" Inherits="Web.Stat.Stat_OBill_CheckOut_Show" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>门诊收费结账统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <asp:LinkButton ID="lb_Chart" runat="server" Text="图表" OnClick="lb_Chart_Click" />
    <asp:RadioButtonList ID="ck_Data" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="ck_Data_SelectedIndexChanged">
        <asp:ListItem Value="count">结账次数</asp:ListItem>
        <asp:ListItem Value="invoicenum">发票张数</asp:ListItem>
        <asp:ListItem Value="refundnum">退费发票张数</asp:ListItem>
        <asp:ListItem Value="refundfee">退费金额</asp:ListItem>
        <asp:ListItem Value="noinvoicenum">未打发票张数</asp:ListItem>
        <asp:ListItem Value="noinvoicecost">未打票费用</asp:ListItem>
        <asp:ListItem Value="noinvoicefee">未打票收入</asp:ListItem>
        <asp:ListItem Value="cost">总费用</asp:ListItem>
        <asp:ListItem Value="fee" Selected="True">总收入</asp:ListItem>
        <asp:ListItem Value="prninvoicenum">补打发票张数</asp:ListItem>
        <asp:ListItem Value="prninvoicefee">补打票收入</asp:ListItem>
    </asp:RadioButtonList>
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    <div style="display:none">
        <asp:TextBox ID="tb_Form_HospitalID" runat="server" />
        <asp:TextBox ID="tb_Form_Con" runat="server" />
        <asp:TextBox ID="tb_Form_SItem" runat="server" />
        <asp:TextBox ID="tb_Form_Group" runat="server" />
        <asp:TextBox ID="tb_Form_StrCondition" runat="server" />
    </div>
    <asp:HiddenField ID="h_groupName" runat="server" />
    <asp:HiddenField ID="h_ItemName" runat="server" />
    <asp:HiddenField ID="h_groupVlaue" runat="server" />
    <asp:HiddenField ID="h_ItemValue" runat="server" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    </form>
</body>
</html>
