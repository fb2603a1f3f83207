<%@ Page Language="C#" Inherits="Web.Stat.Stat_Surgry_Operation" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>手术统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Surgry_Operation" data-show="Stat_Surgry_Operation_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>" data-hospital="hid_HospitalID" data-subsys="hid_SubSysId" data-statid="hid_SStatID">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期</td>
                    <td colspan="3">
                        <input type="radio" name="DateType" id="rb_OperationDate" value="a.OperationDate" data-setcol="txt_StartDate|txt_StopDate" checked="checked" /><label for="rb_OperationDate">手术日期</label>
                        <input type="radio" name="DateType" id="rb_RecordDate" value="a.RecordDate" data-setcol="txt_StartDate|txt_StopDate" /><label for="rb_RecordDate">登记日期</label>
                        <asp:TextBox ID="txt_StartDate" runat="server" data-col="a.OperationDate" data-op=">=" data-label="开始日期" />
                        至 <asp:TextBox ID="txt_StopDate" runat="server" data-col="a.OperationDate" data-op="<=" data-label="结束日期" /></td>
                    <td>病人</td>
                    <td><span data-col="a.InOutFlag" data-label="病人">
                        <input type="radio" name="InOut" id="rb_Out" value="0" /><label for="rb_Out">门诊</label>
                        <input type="radio" name="InOut" id="rb_In" value="1" /><label for="rb_In">住院</label>
                        <input type="radio" name="InOut" id="rb_All" value="" checked="checked" /><label for="rb_All">全部</label></span></td>
                </tr>
                <tr>
                    <td>申请科室</td>
                    <td><asp:TextBox ID="txt_OrderDept" runat="server" data-col="a.OrderDept" data-value="hid_OrderDeptID" data-label="申请科室" />
                        <asp:HiddenField ID="hid_OrderDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_OrderDept" runat="server" TargetControlID="txt_OrderDept" HiddenFieldID="hid_OrderDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>手术医生</td>
                    <td><asp:TextBox ID="txt_Doctor" runat="server" data-col="a.Doctor" data-value="hid_DoctorID" data-label="手术医生" />
                        <asp:HiddenField ID="hid_DoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_Doctor" runat="server" TargetControlID="txt_Doctor" HiddenFieldID="hid_DoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>助手</td>
                    <td><asp:TextBox ID="txt_Assistant" runat="server" data-col="a.Assistant" data-value="hid_Assistant" data-label="助手" />
                        <asp:HiddenField ID="hid_Assistant" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_Assistant" runat="server" TargetControlID="txt_Assistant" HiddenFieldID="hid_Assistant">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>手术科室</td>
                    <td><asp:DropDownList ID="ddl_OperationDept" runat="server" data-col="a.OperationDept" data-label="手术科室"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>麻醉医生</td>
                    <td><asp:DropDownList ID="ddl_AnesthesiaDoctor" runat="server" data-col="a.AnesthesiaDoctor" data-label="麻醉医生"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>麻醉方法</td>
                    <td><asp:DropDownList ID="ddl_AnesthesiaMethod" runat="server" data-col="a.AnesthesiaMethod" data-label="麻醉方法"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>血库值班医生</td>
                    <td><asp:DropDownList ID="ddl_BloodDoctor" runat="server" data-col="a.BloodDoctor" data-label="血库值班医生"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>手术护士</td>
                    <td><asp:DropDownList ID="ddl_Nurse" runat="server" data-col="a.Nurse" data-label="手术护士"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>手术等级</td>
                    <td><asp:DropDownList ID="ddl_OperationGrade" runat="server" data-col="a.OperationGrade" data-label="手术等级"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="ddl_FeeType" runat="server" data-col="p.FeeType" data-label="费别"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="ddl_Sex" runat="server" data-col="p.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                    <td>手术类型</td>
                    <td><asp:DropDownList ID="ddl_OperationType" runat="server" data-col="a.OperationType" data-label="手术类型">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>择期</asp:ListItem><asp:ListItem>限期</asp:ListItem><asp:ListItem>急诊</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>手术名称</td>
                    <td><asp:TextBox ID="txt_OperationName" runat="server" data-col="a.OperationCode" data-value="hid_OperationCode" data-label="手术名称" />
                        <asp:HiddenField ID="hid_OperationCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_OperationName" runat="server" TargetControlID="txt_OperationName" HiddenFieldID="hid_OperationCode">select distinct top 10 OperationCode, OperationName from Surgry_Operation where OperationName like '%" + TextValue + "%' order by OperationCode</cc1:AutoCompleteExtender></td>
                    <td>操作员</td>
                    <td><asp:TextBox ID="txt_Operator" runat="server" data-col="a.Operator" data-value="hid_Operator" data-label="操作员" />
                        <asp:HiddenField ID="hid_Operator" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_Operator" runat="server" TargetControlID="txt_Operator" HiddenFieldID="hid_Operator">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>手术时长(分钟)≥</td>
                    <td><asp:TextBox ID="txt_Time" runat="server" data-col="a.Duration" data-op=">=" data-label="手术时长(分钟)≥" /></td>
                </tr>
                <tr>
                    <td>隔离</td>
                    <td><asp:DropDownList ID="ddl_IsolationFlag" runat="server" data-col="a.IsolationFlag" data-label="隔离">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                    <td colspan="4">
                        <span data-col="a.EmergencyFlag" data-label="急诊"><input type="checkbox" id="cb_EmergencyFlag" value="1" /><label for="cb_EmergencyFlag">急诊</label></span>
                        <span data-col="a.DutyFlag" data-label="值班"><input type="checkbox" id="cb_DutyFlag" value="1" /><label for="cb_DutyFlag">值班</label></span>
                        <span data-col="a.SmoothFlag" data-label="顺利"><input type="checkbox" id="cb_SmoothFlag" value="1" /><label for="cb_SmoothFlag">顺利</label></span></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="OPERATIONDEPT">手术科室</option>
                <option value="ORDERDEPT">申请科室</option>
                <option value="DOCTOR">医生</option>
                <option value="ANESTHESIADOCTOR">麻醉医生</option>
                <option value="NURSE">手术护士</option>
                <option value="ANESTHESIAMETHOD">麻醉方法</option>
                <option value="OPERATIONGRADE">手术等级</option>
                <option value="OPERATIONNAME">手术名称</option>
                <option value="OPERATIONTYPE">手术类型</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="OPERATIONDEPT">手术科室</option>
                <option value="ORDERDEPT">申请科室</option>
                <option value="DOCTOR">医生</option>
                <option value="OPERATIONGRADE">手术等级</option>
                <option value="OPERATIONTYPE">手术类型</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="ddl_SItemID" runat="server" data-stat="Presets"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
            名称 <asp:TextBox ID="TB_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="txt_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:TextBox ID="txt_HospitalID" runat="server" Visible="false" />
        <asp:HiddenField ID="hid_HospitalID" runat="server" />
        <asp:HiddenField ID="hid_SubSysId" runat="server" />
        <asp:HiddenField ID="hid_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
