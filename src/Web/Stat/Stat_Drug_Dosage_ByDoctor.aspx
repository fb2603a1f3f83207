<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Dosage_ByDoctor" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品用量统计</title>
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
                <td>药理分类</td>
                <td><asp:DropDownList ID="DDL_Pharmacology" runat="server" /></td>
            </tr>
            <tr>
                <td>毒麻性质</td>
                <td><asp:DropDownList ID="DDL_DrugToxin" runat="server" /></td>
                <td>剂型</td>
                <td><asp:DropDownList ID="DDL_DrugForm" runat="server" /></td>
                <td>基本药物</td>
                <td><asp:DropDownList ID="DDL_Essentialflag" runat="server" /></td>
            </tr>
        </table>
    </fieldset>
    <fieldset>
        <legend>统计项目</legend>
        药品前 <asp:TextBox ID="Txt_Num" runat="server" Text="20" Width="40" /> 名，按
        <asp:RadioButtonList ID="Rbl_StatOrder" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Selected="True">数量</asp:ListItem><asp:ListItem>金额</asp:ListItem></asp:RadioButtonList>
        排名；每药列出
        <asp:RadioButtonList ID="Rbl_StatItem" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Selected="True">医生</asp:ListItem><asp:ListItem>科室</asp:ListItem><asp:ListItem>费别</asp:ListItem><asp:ListItem>不列</asp:ListItem></asp:RadioButtonList>
        前 <asp:TextBox ID="Txt_StatTopNum" runat="server" Text="3" Width="40" /> 名
    </fieldset>
    <asp:Button ID="Lb_Stat" runat="server" Text="统计" OnClick="Lb_Stat_Click" PostBackUrl="Stat_Drug_Dosage_ByDoctor_Bottom.aspx" />
    <asp:HiddenField ID="Hidden_OperName" runat="server" />
    <asp:HiddenField ID="Hidden_statItem" runat="server" />
    </form>
    <iframe name="Bottom" style="width:100%;height:600px;border:0"></iframe>
</body>
</html>
