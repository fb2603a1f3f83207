<%@ Page Language="C#" Inherits="Web.Stat.Stat_IDoct_Patients_Show" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院史统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:LinkButton ID="LbtnPrint" runat="server" Text="打印" OnClick="LbtnPrint_Click" />
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" Visible="false" />
    <div style="display:none">
        <asp:TextBox ID="Txt_Form_HospitalID" runat="server" />
        <asp:TextBox ID="Txt_Form_Con" runat="server" />
        <asp:TextBox ID="Txt_Form_SItem" runat="server" />
        <asp:TextBox ID="Txt_Form_Group" runat="server" />
        <asp:TextBox ID="Txt_Form_Method" runat="server" />
    </div>
    <asp:HiddenField ID="hid_Sql" runat="server" />
    </form>
</body>
</html>
