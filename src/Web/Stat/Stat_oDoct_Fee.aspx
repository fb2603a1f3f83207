<%@ Page Language="C#" Inherits="Web.Stat.Stat_oDoct_Fee" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>开方费用统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_oDoct_Fee" data-show="Stat_oDoct_Fee_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U1" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><asp:RadioButton ID="RBL_C_VisitDate" runat="server" Checked="true" Text="就诊日期" /></td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="obill_recipe_master.visitDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="obill_recipe_master.visitDate" data-op="<=" data-label="结束日期" /></td>
                    <td>时段</td>
                    <td><asp:DropDownList ID="DDL_Conditions_TimeSlice" runat="server" data-col="r.TimeSlice" data-label="时段">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>核算类别</td>
                    <td><asp:TextBox ID="Txt_PriceClass" runat="server" data-col="obill_recipe_detail.PriceClass" data-value="Hidden_PriceClass" data-label="核算类别" />
                        <asp:HiddenField ID="Hidden_PriceClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceClass" runat="server" TargetControlID="Txt_PriceClass" HiddenFieldID="Hidden_PriceClass">select distinct top 10 class, class from price_list where class like '%" + TextValue + "%' order by class</cc1:AutoCompleteExtender></td>
                    <td>收费项目</td>
                    <td><asp:TextBox ID="Txt_PriceCode" runat="server" data-col="obill_recipe_detail.PriceCode" data-value="Hidden_PriceCode" data-label="收费项目" />
                        <asp:HiddenField ID="Hidden_PriceCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceCode" runat="server" TargetControlID="Txt_PriceCode" HiddenFieldID="Hidden_PriceCode">select distinct top 10 code, Name from price_list where Name like '%" + TextValue + "%' or code like '%" + TextValue + "%' order by code</cc1:AutoCompleteExtender></td>
                    <td>执行科室</td>
                    <td><asp:TextBox ID="Txt_PerformDept" runat="server" data-col="obill_recipe_master.PerformDept" data-value="Hidden_PerformDept" data-label="执行科室" />
                        <asp:HiddenField ID="Hidden_PerformDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PerformDept" runat="server" TargetControlID="Txt_PerformDept" HiddenFieldID="Hidden_PerformDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="obill_master.FeeType" data-label="费别" /></td>
                    <td>收退费</td>
                    <td><asp:DropDownList ID="DDL_FeeFlag" runat="server" data-col="case when obill_recipe_detail.Amount<0 then '退费' else '收费' end" data-label="收退费">
                        <asp:ListItem Value="-1">请选择</asp:ListItem><asp:ListItem>收费</asp:ListItem><asp:ListItem>退费</asp:ListItem></asp:DropDownList></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Sex" runat="server" data-col="r.Sex" data-label="性别">
                        <asp:ListItem Value="-1">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>年龄</td>
                    <td><asp:TextBox ID="TB_Conditions_SmallAge" runat="server" Width="40" data-col="r.Age" data-op=">=" data-label="最小年龄" />
                        至 <asp:TextBox ID="TB_Conditions_BigAge" runat="server" Width="40" data-col="r.Age" data-op="<=" data-label="最大年龄" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="PERFORMDEPT">执行科室</option>
                <option value="RECKONCLASS">核算类别</option>
                <option value="PRICECODE">收费项目</option>
                <option value="FEETYPE">费别</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="RECKONCLASS">核算类别</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="PERFORMDEPT">执行科室</option>
                <option value="FEETYPE">费别</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets" />
            名称 <asp:TextBox ID="TB_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="TB_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:TextBox ID="TB_HospitalID" runat="server" style="display:none" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
