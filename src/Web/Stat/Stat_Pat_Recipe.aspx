<%@ Page Language="C#" Inherits="Web.Stat.Stat_Pat_Recipe" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院处方统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Pat_Recipe" data-show="Stat_Pat_Recipe_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="2">
                        <asp:RadioButton ID="RBL_C_VisitDate" runat="server" GroupName="C_Date" Text="记账日期" Checked="true" data-column="c.BillDate" data-setcol="Txt_StartDate|Txt_StopDate" />
                        <asp:RadioButton ID="RBL_C_AdmissionDate" runat="server" GroupName="C_Date" Text="入院日期" data-column="a.AdmissionDate" data-setcol="Txt_StartDate|Txt_StopDate" />
                        <asp:RadioButton ID="RBL_C_DischargeDate" runat="server" GroupName="C_Date" Text="出院日期" data-column="a.DischargeDate" data-setcol="Txt_StartDate|Txt_StopDate" /></td>
                    <td>开始</td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="c.BillDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="c.BillDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>开单科室</td>
                    <td><asp:TextBox ID="Txt_OrderDept" runat="server" data-col="c.OrderDept" data-value="Hidden_OrderDept" data-label="开单科室" />
                        <asp:HiddenField ID="Hidden_OrderDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName" runat="server" TargetControlID="Txt_OrderDept" HiddenFieldID="Hidden_OrderDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>开单医生</td>
                    <td><asp:TextBox ID="Txt_OrderDoctor" runat="server" data-col="c.OrderDoctor" data-value="Hidden_OrderDoctor" data-label="开单医生" />
                        <asp:HiddenField ID="Hidden_OrderDoctor" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_orderDoctor" runat="server" TargetControlID="Txt_OrderDoctor" HiddenFieldID="Hidden_OrderDoctor">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>执行科室</td>
                    <td><asp:TextBox ID="Txt_PerformDept" runat="server" data-col="c.PerformDept" data-value="Hidden_PerformDept" data-label="执行科室" />
                        <asp:HiddenField ID="Hidden_PerformDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PerformDept" runat="server" TargetControlID="Txt_PerformDept" HiddenFieldID="Hidden_PerformDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>价表类别</td>
                    <td><asp:TextBox ID="Txt_PriceClass" runat="server" data-col="c.PriceClass" data-value="Hidden_PriceClass" data-label="价表类别" />
                        <asp:HiddenField ID="Hidden_PriceClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceClass" runat="server" TargetControlID="Txt_PriceClass" HiddenFieldID="Hidden_PriceClass">select top 10 class, class from price_list where class like '%" + TextValue + "%' group by class order by class</cc1:AutoCompleteExtender></td>
                    <td>收费项目</td>
                    <td><asp:TextBox ID="Txt_PriceCode" runat="server" data-col="c.PriceCode" data-value="Hidden_PriceCode" data-label="收费项目" />
                        <asp:HiddenField ID="Hidden_PriceCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceCode" runat="server" TargetControlID="Txt_PriceCode" HiddenFieldID="Hidden_PriceCode">select top 10 code, Name from price_list where Name like '%" + TextValue + "%' or code like '%" + TextValue + "%' group by code, Name order by code</cc1:AutoCompleteExtender></td>
                    <td>病人ID</td>
                    <td><asp:TextBox ID="Txt_PatientID" runat="server" data-col="a.PatientID" data-label="病人ID" /></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="a.FeeType" data-label="费别" /></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Sex" runat="server" data-col="p.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                    <td>年龄从</td>
                    <td><asp:TextBox ID="Txt_StartAge" runat="server" data-col="a.Age" data-op=">=" data-label="最小年龄" /></td>
                </tr>
                <tr>
                    <td>到</td>
                    <td><asp:TextBox ID="Txt_StopAge" runat="server" data-col="a.Age" data-op="<=" data-label="最大年龄" /></td>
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
                <option value="PRICECLASS">价表类别</option>
                <option value="PRICEITEM">收费项目</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="PATIENT">病人</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="PERFORMDEPT">执行科室</option>
                <option value="PRICECLASS">价表类别</option>
                <option value="FEETYPE">费别</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets" />
            名称 <asp:TextBox ID="Txt_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="Txt_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:TextBox ID="Txt_HospitalID" runat="server" style="display:none" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
    </div>
    </form>
</body>
</html>
