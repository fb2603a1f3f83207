<%@ Page Language="C#" Inherits="Stat.Stat_Exam_Workload_Show" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>医技科室工作量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script>
        // 项目的工作量明细：条件（where 片段）取本页的 Txt_Form_Con；明细页对 sWhere、TxtCon、Title 再解码一次
        function OpenDetail(priceClass, priceCode, title, selection) {
            function twice(v) { return encodeURIComponent(encodeURIComponent(v)); }
            window.open('Stat_ExamWorkload_Detail.aspx?sWhere=' + twice(document.getElementById('Txt_Form_Con').value)
                + '&PriceClass=' + encodeURIComponent(priceClass) + '&PriceCode=' + encodeURIComponent(priceCode)
                + '&TxtCon=' + twice(selection) + '&Title=' + twice(title));
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <asp:LinkButton ID="lb_Chart" runat="server" Text="图表" OnClick="lb_Chart_Click" />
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
