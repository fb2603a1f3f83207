<%@ Page Language="C#" Inherits="Web.Stat.Stat_Surgry_OperationApply" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>手术申请统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Surgry_OperationApply" data-show="Stat_Surgry_OperationApply_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>" data-hospital="hid_HospitalID" data-subsys="hid_SubSysId" data-statid="hid_SStatID">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期</td>
                    <td colspan="3">
                        <input type="radio" name="DateType" id="rb_ApplyOperDate" value="a.ApplyDate" data-setcol="txt_StartDate|txt_StopDate" checked="checked" /><label for="rb_ApplyOperDate">申请日期</label>
                        <input type="radio" name="DateType" id="rb_OperateDate" value="a.OperationDate" data-setcol="txt_StartDate|txt_StopDate" /><label for="rb_OperateDate">手术日期</label>
                        <asp:TextBox ID="txt_StartDate" runat="server" data-col="a.ApplyDate" data-op=">=" data-label="开始日期" />
                        至 <asp:TextBox ID="txt_StopDate" runat="server" data-col="a.ApplyDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>申请科室</td>
                    <td><asp:TextBox ID="txt_OrderDept" runat="server" data-col="a.OrderDept" data-value="hid_OrderDeptID" data-label="申请科室" />
                        <asp:HiddenField ID="hid_OrderDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_OrderDept" runat="server" TargetControlID="txt_OrderDept" HiddenFieldID="hid_OrderDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>申请医生</td>
                    <td><asp:TextBox ID="txt_Doctor" runat="server" data-col="a.Doctor" data-value="hid_DoctorID" data-label="申请医生" />
                        <asp:HiddenField ID="hid_DoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_Doctor" runat="server" TargetControlID="txt_Doctor" HiddenFieldID="hid_DoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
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
                </tr>
                <tr>
                    <td>操作员</td>
                    <td><asp:TextBox ID="txt_Operator" runat="server" data-col="a.Operator" data-value="hid_Operator" data-label="操作员" />
                        <asp:HiddenField ID="hid_Operator" runat="server" />
                        <cc1:AutoCompleteExtender ID="act_Operator" runat="server" TargetControlID="txt_Operator" HiddenFieldID="hid_Operator">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>取消</td>
                    <td><asp:DropDownList ID="ddl_CancelFlag" runat="server" data-col="a.CancelFlag" data-label="取消">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                    <td>隔离</td>
                    <td><asp:DropDownList ID="ddl_IsolationFlag" runat="server" data-col="a.IsolationFlag" data-label="隔离">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                    <td colspan="2">
                        <span data-col="a.EmergencyFlag" data-label="急诊"><input type="checkbox" id="cb_EmergencyFlag" value="1" /><label for="cb_EmergencyFlag">急诊</label></span></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="ORDERDEPT">申请科室</option>
                <option value="OPERATIONDEPT">手术科室</option>
                <option value="DOCTOR">医生</option>
                <option value="ANESTHESIADOCTOR">麻醉医生</option>
                <option value="NURSE">手术护士</option>
                <option value="ANESTHESIAMETHOD">麻醉方法</option>
                <option value="OPERATIONGRADE">手术等级</option>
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
