<%@ Page Language="C#" Inherits="Web.Stat.Stat_IDoct_Pat_Transfusion" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院病人输血统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_IDoct_Pat_Transfusion" data-show="Stat_IDoct_Pat_Transfusion_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="2">
                        <asp:RadioButton ID="RB_Conditions_TransfusionDate" runat="server" GroupName="C_Date" Text="输血日期" Checked="true" data-column="t.TransfusionDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_AdmitDate" runat="server" GroupName="C_Date" Text="入院日期" data-column="a.AdmissionDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_DischargeDate" runat="server" GroupName="C_Date" Text="出院日期" data-column="a.DischargeDate" data-setcol="TXT_StartDate|TXT_StopDate" /></td>
                    <td>开始</td>
                    <td><asp:TextBox ID="TXT_StartDate" runat="server" data-col="t.TransfusionDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束</td>
                    <td><asp:TextBox ID="TXT_StopDate" runat="server" data-col="t.TransfusionDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>入院科室</td>
                    <td><asp:TextBox ID="TXT_Conditions_AdmitDept" runat="server" data-col="a.AdmissionDept" data-value="H_AdmitDeptID" data-label="入院科室" />
                        <asp:HiddenField ID="H_AdmitDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_AdmitDept" runat="server" TargetControlID="TXT_Conditions_AdmitDept" HiddenFieldID="H_AdmitDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>入院病区</td>
                    <td><asp:TextBox ID="TXT_Conditions_AdmitWard" runat="server" data-col="a.AdmissionWard" data-value="H_AdmitWardID" data-label="入院病区" />
                        <asp:HiddenField ID="H_AdmitWardID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_AdmitWard" runat="server" TargetControlID="TXT_Conditions_AdmitWard" HiddenFieldID="H_AdmitWardID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>出院科室</td>
                    <td><asp:TextBox ID="TXT_Conditions_DischargeDept" runat="server" data-col="a.DischargeDept" data-value="H_DischargeDeptID" data-label="出院科室" />
                        <asp:HiddenField ID="H_DischargeDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DischargeDept" runat="server" TargetControlID="TXT_Conditions_DischargeDept" HiddenFieldID="H_DischargeDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>出院病区</td>
                    <td><asp:TextBox ID="TXT_Conditions_DischargeWard" runat="server" data-col="a.DischargeWard" data-value="H_DischargeWardID" data-label="出院病区" />
                        <asp:HiddenField ID="H_DischargeWardID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DischargeWard" runat="server" TargetControlID="TXT_Conditions_DischargeWard" HiddenFieldID="H_DischargeWardID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>主治医师</td>
                    <td><asp:TextBox ID="TXT_Conditions_AttendDoctor" runat="server" data-col="a.AttendDoctor" data-value="H_AttendDoctorID" data-label="主治医师" />
                        <asp:HiddenField ID="H_AttendDoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_AttendDoctor" runat="server" TargetControlID="TXT_Conditions_AttendDoctor" HiddenFieldID="H_AttendDoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>住院医师</td>
                    <td><asp:TextBox ID="TXT_Conditions_OnDutyDoctor" runat="server" data-col="a.OnDutyDoctor" data-value="H_OnDutyDoctorID" data-label="住院医师" />
                        <asp:HiddenField ID="H_OnDutyDoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_OnDutyDoctor" runat="server" TargetControlID="TXT_Conditions_OnDutyDoctor" HiddenFieldID="H_OnDutyDoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>年龄从</td>
                    <td><asp:TextBox ID="TXT_Conditions_SmallAge" runat="server" data-col="a.Age" data-op=">=" data-label="最小年龄" /></td>
                    <td>到</td>
                    <td><asp:TextBox ID="TXT_Conditions_BigAge" runat="server" data-col="a.Age" data-op="<=" data-label="最大年龄" /></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Sex" runat="server" data-col="p.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>血型</td>
                    <td><asp:DropDownList ID="DDL_Conditions_BloodType" runat="server" data-col="a.BloodType" data-label="血型">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>O</asp:ListItem><asp:ListItem>AB</asp:ListItem></asp:DropDownList></td>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_FeeType" runat="server" data-col="a.FeeType" data-label="费别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>婚姻</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Marriage" runat="server" data-col="a.Marriage" data-label="婚姻">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>未婚</asp:ListItem><asp:ListItem>已婚</asp:ListItem><asp:ListItem>离异</asp:ListItem><asp:ListItem>丧偶</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>职业</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Occupation" runat="server" data-col="a.Occupation" data-label="职业">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>入院途径</td>
                    <td><asp:DropDownList ID="DDL_Conditions_AdmissionType" runat="server" data-col="a.AdmissionType" data-label="入院途径">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>入院病情</td>
                    <td><asp:DropDownList ID="DDL_Conditions_ADMIllnessState" runat="server" data-col="a.ADMIllnessState" data-label="入院病情">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>入院目的</td>
                    <td><asp:DropDownList ID="DDL_Conditions_AdmissionAim" runat="server" data-col="a.AdmissionAim" data-label="入院目的">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>出院方式</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DischargeType" runat="server" data-col="a.DischargeType" data-label="出院方式">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>输血种类</td>
                    <td><asp:DropDownList ID="DDL_Conditions_TransfusionType" runat="server" data-col="t.TransfusionType" data-label="输血种类">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="TRANSFUSIONTYPE">输血种类</option>
                <option value="ADMISSIONDEPT">入院科室</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="ATTENDDOCTOR">主治医师</option>
                <option value="ONDUTYDOCTOR">住院医师</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="BLOODTYPE">血型</option>
                <option value="OCCUPATION">职业</option>
                <option value="ADMISSIONTYPE">入院途径</option>
                <option value="DISCHARGETYPE">出院方式</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="TRANSFUSIONTYPE">输血种类</option>
                <option value="ADMISSIONDEPT">入院科室</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets"><asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList>
            名称 <asp:TextBox ID="TB_SItemID" runat="server" data-stat="SItemID" />
            标题 <asp:TextBox ID="TXT_STitle" runat="server" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="Stat.run()" />
        <asp:TextBox ID="TXT_HospitalID" runat="server" style="display:none" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
