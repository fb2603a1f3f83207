<%@ Page Language="C#" Inherits="Web.Stat.Stat_Pat_Arrearage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院欠费统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Pat_Arrearage" data-show="Stat_Pat_Arrearage_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="2">
                        <asp:RadioButton ID="RBL_C_AdmissionDate" runat="server" GroupName="C_Date" Text="入院日期" Checked="true" data-column="a.AdmissionDate" data-setcol="Txt_StartDate|Txt_StopDate" />
                        <asp:RadioButton ID="RBL_C_DischargeDate" runat="server" GroupName="C_Date" Text="出院日期" data-column="a.DischargeDate" data-setcol="Txt_StartDate|Txt_StopDate" /></td>
                    <td>开始</td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="a.AdmissionDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="a.AdmissionDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>入院科室</td>
                    <td><asp:TextBox ID="Txt_AdmissionDept" runat="server" data-col="a.AdmissionDept" data-value="Hidden_AdmissionDept" data-label="入院科室" />
                        <asp:HiddenField ID="Hidden_AdmissionDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName" runat="server" TargetControlID="Txt_AdmissionDept" HiddenFieldID="Hidden_AdmissionDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>入院病区</td>
                    <td><asp:TextBox ID="Txt_AdmissionWard" runat="server" data-col="a.AdmissionWard" data-value="Hidden_AdmissionWard" data-label="入院病区" />
                        <asp:HiddenField ID="Hidden_AdmissionWard" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_AdmissionWard" runat="server" TargetControlID="Txt_AdmissionWard" HiddenFieldID="Hidden_AdmissionWard">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>出院科室</td>
                    <td><asp:TextBox ID="Txt_DischargeDept" runat="server" data-col="a.DischargeDept" data-value="Hidden_DischargeDept" data-label="出院科室" />
                        <asp:HiddenField ID="Hidden_DischargeDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_DischargeDept" runat="server" TargetControlID="Txt_DischargeDept" HiddenFieldID="Hidden_DischargeDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>出院病区</td>
                    <td><asp:TextBox ID="Txt_DischargeWard" runat="server" data-col="a.DischargeWard" data-value="Hidden_DischargeWard" data-label="出院病区" />
                        <asp:HiddenField ID="Hidden_DischargeWard" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_DischargeWard" runat="server" TargetControlID="Txt_DischargeWard" HiddenFieldID="Hidden_DischargeWard">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>主治医师</td>
                    <td><asp:TextBox ID="Txt_AttendDoctor" runat="server" data-col="a.AttendDoctor" data-value="Hidden_AttendDoctor" data-label="主治医师" />
                        <asp:HiddenField ID="Hidden_AttendDoctor" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_AttendDoctor" runat="server" TargetControlID="Txt_AttendDoctor" HiddenFieldID="Hidden_AttendDoctor">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>住院医师</td>
                    <td><asp:TextBox ID="Txt_OnDutyDoctor" runat="server" data-col="a.OnDutyDoctor" data-value="Hidden_OnDutyDoctor" data-label="住院医师" />
                        <asp:HiddenField ID="Hidden_OnDutyDoctor" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_OnDutyDoctor" runat="server" TargetControlID="Txt_OnDutyDoctor" HiddenFieldID="Hidden_OnDutyDoctor">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="a.FeeType" data-label="费别" /></td>
                    <td>病人ID</td>
                    <td><asp:TextBox ID="Txt_PatientID" runat="server" data-col="a.PatientID" data-label="病人ID" /></td>
                    <td>职业</td>
                    <td><asp:TextBox ID="Txt_Occupation" runat="server" data-col="a.Occupation" data-value="Hidden_Occupation" data-label="职业" />
                        <asp:HiddenField ID="Hidden_Occupation" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_Occupation" runat="server" TargetControlID="Txt_Occupation" HiddenFieldID="Hidden_Occupation">select top 10 OccupationCode, OccupationName from G_S_Occupation where OccupationName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by OccupationCode</cc1:AutoCompleteExtender></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="ADMISSIONDEPT">入院科室</option>
                <option value="ADMISSIONWARD">入院病区</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="DISCHARGEWARD">出院病区</option>
                <option value="ATTENDDOCTOR">主治医师</option>
                <option value="ONDUTYDOCTOR">住院医师</option>
                <option value="FEETYPE">费别</option>
                <option value="OCCUPATION">职业</option>
                <option value="PATIENT">病人</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="ADMISSIONDEPT">入院科室</option>
                <option value="ADMISSIONWARD">入院病区</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="ATTENDDOCTOR">主治医师</option>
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
