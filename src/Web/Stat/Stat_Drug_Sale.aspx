<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Sale" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品销售统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <%-- 统计按钮以跨页提交把本页条件交给下方框架中的结果页（PreviousPage） --%>
    <form id="form1" runat="server" target="Bottom">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <fieldset>
        <legend>统计条件</legend>
        <table class="Stat_Con">
            <tr>
                <td><asp:RadioButton ID="rbn_RecipeDate" runat="server" GroupName="DateType" Text="开方日期" Checked="true" />
                    <asp:RadioButton ID="rbn_DispenseDate" runat="server" GroupName="DateType" Text="发药日期" /></td>
                <td><asp:TextBox ID="Txt_StartDate" runat="server" /></td>
                <td>至</td>
                <td><asp:TextBox ID="Txt_EndDate" runat="server" /></td>
                <td>药房</td>
                <td><asp:DropDownList ID="DDL_StockDept" runat="server" /></td>
            </tr>
            <tr>
                <td>开单科室</td>
                <td><asp:TextBox ID="Txt_OrderDept" runat="server" /><asp:HiddenField ID="Hidden_OrderDept" runat="server" />
                    <cc1:AutoCompleteExtender ID="ACT_OrderDept" runat="server" TargetControlID="Txt_OrderDept" HiddenFieldID="Hidden_OrderDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                <td>费别</td>
                <td><asp:DropDownList ID="DDL_FeeType" runat="server" /></td>
                <td>病人</td>
                <td><asp:CheckBoxList ID="Cbx_Type" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
                    <asp:ListItem Value="1">社保病人</asp:ListItem><asp:ListItem Value="2">市合疗病人</asp:ListItem></asp:CheckBoxList></td>
            </tr>
            <tr>
                <td>药品名称</td>
                <td><asp:TextBox ID="Txt_DrugCode" runat="server" /><asp:HiddenField ID="Hidden_DrugCode" runat="server" />
                    <cc1:AutoCompleteExtender ID="ACT_DrugCode" runat="server" TargetControlID="Txt_DrugCode" HiddenFieldID="Hidden_DrugCode">select top 10 DrugCode, DrugName from drug_Dict where DrugName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DrugCode</cc1:AutoCompleteExtender></td>
                <td>生产厂家</td>
                <td><asp:TextBox ID="Txt_Manufacturer" runat="server" /><asp:HiddenField ID="Hidden_Manufacturer" runat="server" />
                    <cc1:AutoCompleteExtender ID="ACT_Manufacturer" runat="server" TargetControlID="Txt_Manufacturer" HiddenFieldID="Hidden_Manufacturer">select top 10 ManufacturerID, ManufacturerName from drug_Manufacturer where ManufacturerName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by ManufacturerID</cc1:AutoCompleteExtender></td>
                <td>药品类别</td>
                <td><asp:DropDownList ID="DDL_DrugClass" runat="server" /></td>
            </tr>
            <tr>
                <td>药理分类</td>
                <td><asp:DropDownList ID="DDL_Pharmacology" runat="server" /></td>
                <td>毒麻性质</td>
                <td><asp:DropDownList ID="DDL_DrugToxin" runat="server" /></td>
                <td>剂型</td>
                <td><asp:DropDownList ID="DDL_DrugForm" runat="server" /></td>
            </tr>
            <tr>
                <td>基本药物</td>
                <td><asp:DropDownList ID="DDL_Essentialflag" runat="server" /></td>
            </tr>
        </table>
    </fieldset>
    <fieldset>
        <legend>统计项目</legend>
        列 <asp:RadioButtonList ID="Rbl_StatItem1" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="ORDERDEPT" Selected="True">开单科室</asp:ListItem><asp:ListItem Value="ORDERDOCTOR">开单医生</asp:ListItem><asp:ListItem Value="STOCKDEPT">发药科室</asp:ListItem></asp:RadioButtonList>
        <br />分列 <asp:RadioButtonList ID="Rbl_StatItem2" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="FEETYPE">费别</asp:ListItem><asp:ListItem Value="DRUGCLASS">药品类别</asp:ListItem></asp:RadioButtonList>
        <br />行 <asp:RadioButtonList ID="Rbl_StatItem3" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Value="DRUGNAME" Selected="True">药品名称</asp:ListItem><asp:ListItem Value="DRUGCLASS">药品类别</asp:ListItem><asp:ListItem Value="DRUGFORM">剂型</asp:ListItem><asp:ListItem Value="FEETYPE">费别</asp:ListItem></asp:RadioButtonList>
    </fieldset>
    <asp:Button ID="Lb_Stat" runat="server" Text="统计" OnClick="Lb_Stat_Click" PostBackUrl="Stat_Drug_Sale_Bottom.aspx" />
    <asp:HiddenField ID="Hidden_OperName" runat="server" />
    </form>
    <iframe name="Bottom" style="width:100%;height:600px;border:0"></iframe>
</body>
</html>
