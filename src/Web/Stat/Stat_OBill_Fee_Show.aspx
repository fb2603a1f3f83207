<%@ Page Language="C#" Inherits="Web.Stat.Stat_OBill_Fee_Show" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>门诊收费统计结果</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <asp:LinkButton ID="lb_Chart" runat="server" Text="图表" OnClick="lb_Chart_Click" />
    <asp:LinkButton ID="LbtnPrint" runat="server" Text="打印" OnClick="LbtnPrint_Click" />
    <asp:LinkButton ID="LbtnPrintIcon" runat="server" Text="打印（带图标）" OnClick="LbtnPrint_Click" />
    <asp:RadioButtonList ID="ck_Data" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="ck_Data_SelectedIndexChanged">
        <asp:ListItem Value="fee" Selected="True">实收费用</asp:ListItem>
        <asp:ListItem Value="cost">应收费用</asp:ListItem>
        <asp:ListItem Value="checkfee">已结账费用</asp:ListItem>
        <asp:ListItem Value="uncheckfee">未结账费用</asp:ListItem>
        <asp:ListItem Value="amount">数量</asp:ListItem>
    </asp:RadioButtonList>
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" Visible="false" />
    <div style="display:none">
        <asp:TextBox ID="Txt_Form_HospitalID" runat="server" />
        <asp:TextBox ID="Txt_Form_Con" runat="server" />
        <asp:TextBox ID="Txt_Form_TxtCon" runat="server" />
        <asp:TextBox ID="Txt_Form_SItem" runat="server" />
        <asp:TextBox ID="Txt_Form_Group" runat="server" />
        <asp:TextBox ID="Txt_Form_Method" runat="server" />
    </div>
    <asp:HiddenField ID="h_groupName" runat="server" />
    <asp:HiddenField ID="h_ItemName" runat="server" />
    <asp:HiddenField ID="h_groupVlaue" runat="server" />
    <asp:HiddenField ID="h_ItemValue" runat="server" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    </form>
</body>
</html>
