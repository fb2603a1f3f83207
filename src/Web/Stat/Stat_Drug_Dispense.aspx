<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Dispense" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>医嘱摆药统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
    <script>
        // 无“医生统计”权限时不按开单医生统计
        window.addEventListener('load', function () {
            if (document.getElementById('Hidden_Acount').value == '1') return;
            Array.prototype.slice.call(document.querySelectorAll('option[value="ORDERDOCTOR"]')).forEach(function (o) { o.parentNode.removeChild(o); });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Drug_Dispense" data-show="Stat_Drug_DispenseMaster_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><asp:RadioButton ID="RB_Conditions_DispenseDate" runat="server" GroupName="DateType" Text="摆药日期" Checked="true" data-column="ds.DispenseDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_OperDate" runat="server" GroupName="DateType" Text="操作日期" data-column="ds.OperDate" data-setcol="TB_StartDate|TB_StopDate" /></td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="ds.DispenseDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="ds.DispenseDate" data-op="<=" data-label="结束日期" /></td>
                    <td>摆药科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="ds.StockDept" data-label="摆药科室" /></td>
                </tr>
                <tr>
                    <td>开单科室</td>
                    <td><asp:TextBox ID="TB_Conditions_OrderDept" runat="server" data-col="ds.OrderDept" data-value="H_OrderDeptID" data-label="开单科室" />
                        <asp:HiddenField ID="H_OrderDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_OrderDept" runat="server" TargetControlID="TB_Conditions_OrderDept" HiddenFieldID="H_OrderDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>开单医生</td>
                    <td><asp:TextBox ID="TB_Conditions_Doctor" runat="server" data-col="ds.OrderDoctor" data-value="H_DoctorID" data-label="开单医生" />
                        <asp:HiddenField ID="H_DoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Doctor" runat="server" TargetControlID="TB_Conditions_Doctor" HiddenFieldID="H_DoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>摆药人</td>
                    <td><asp:TextBox ID="TB_Conditions_DispenseOper" runat="server" data-col="ds.DispenseOper" data-value="H_DispenseOperID" data-label="摆药人" />
                        <asp:HiddenField ID="H_DispenseOperID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DispenseOper" runat="server" TargetControlID="TB_Conditions_DispenseOper" HiddenFieldID="H_DispenseOperID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>病人ID</td>
                    <td><asp:TextBox ID="TXT_Conditions_PatientID" runat="server" data-col="ds.PatientID" data-label="病人ID" /></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Sex" runat="server" data-col="pm.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_FeeType" runat="server" data-col="ds.FeeType" data-label="费别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>药品名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="ds.DrugCode" data-value="H_DrugCode" data-label="药品名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 DrugCode, DrugName from drug_Dict where DrugName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DrugCode</cc1:AutoCompleteExtender></td>
                    <td>药品类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.DrugFlag" data-label="药品类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>药理分类</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Pharmacology" runat="server" data-col="e.Pharmacology" data-op="like%" data-label="药理分类">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>毒麻性质</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Toxin" runat="server" data-col="e.Toxin" data-label="毒麻性质">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>剂型</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugForm" runat="server" data-col="e.DrugForm" data-label="剂型">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>基本药物</td>
                    <td><asp:DropDownList ID="DDL_Essentialflag" runat="server" data-col="isnull(drug_Info.Essentialflag,'0')" data-label="基本药物" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGNAME">药品名称</option>
                <option value="DRUGCLASS">药品类别</option>
                <option value="PHARMACOLOGY">药理分类</option>
                <option value="DRUGFORM">剂型</option>
                <option value="STOCKDEPT">摆药科室</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="FEETYPE">费别</option>
                <option value="DISPENSEOPER">摆药人</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="WholesalePrice">进货价</option>
                <option value="STOCKDEPT">摆药科室</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="DRUGCLASS">药品类别</option>
                <option value="FEETYPE">费别</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
            名称 <asp:TextBox ID="TB_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="TB_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
        <asp:HiddenField ID="Hidden_Acount" runat="server" />
    </div>
    </form>
</body>
</html>
