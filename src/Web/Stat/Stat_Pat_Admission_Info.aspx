<%@ Page Language="C#" Inherits="Web.Stat.Stat_Pat_Admission_Info" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院人次统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Pat_Admission_Info" data-show="Stat_Pat_Admission_Info_Show.aspx" data-prefix="Txt_Form_"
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
                        <cc1:AutoCompleteExtender ID="ac_AdmissionDept" runat="server" TargetControlID="Txt_AdmissionDept" HiddenFieldID="Hidden_AdmissionDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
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
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="a.FeeType" data-label="费别" /></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Sex" runat="server" data-col="p.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>婚姻</td>
                    <td><asp:DropDownList ID="DDL_Marriage" runat="server" data-col="a.Marriage" data-label="婚姻">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>未婚</asp:ListItem><asp:ListItem>已婚</asp:ListItem><asp:ListItem>离异</asp:ListItem><asp:ListItem>丧偶</asp:ListItem></asp:DropDownList></td>
                    <td>职业</td>
                    <td><asp:TextBox ID="Txt_Occupation" runat="server" data-col="a.Occupation" data-value="Hidden_Occupation" data-label="职业" />
                        <asp:HiddenField ID="Hidden_Occupation" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_Occupation" runat="server" TargetControlID="Txt_Occupation" HiddenFieldID="Hidden_Occupation">select top 10 OccupationCode, OccupationName from G_S_Occupation where OccupationName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by OccupationCode</cc1:AutoCompleteExtender></td>
                    <td>年龄从</td>
                    <td><asp:TextBox ID="Txt_Age1" runat="server" data-col="a.Age" data-op=">=" data-label="最小年龄" /></td>
                </tr>
                <tr>
                    <td>到</td>
                    <td><asp:TextBox ID="Txt_Age2" runat="server" data-col="a.Age" data-op="<=" data-label="最大年龄" /></td>
                    <td>入院途径</td>
                    <td><asp:DropDownList ID="DDL_AdmissionType" runat="server" data-col="a.AdmissionType" data-label="入院途径" /></td>
                    <td>入院目的</td>
                    <td><asp:DropDownList ID="DDL_AdmissionAim" runat="server" data-col="a.AdmissionAim" data-label="入院目的" /></td>
                </tr>
                <tr>
                    <td>入院病情</td>
                    <td><asp:DropDownList ID="DDL_ADMIllnessState" runat="server" data-col="a.ADMIllnessState" data-label="入院病情" /></td>
                    <td>出院方式</td>
                    <td><asp:DropDownList ID="DDL_DischargeMethod" runat="server" data-col="a.DischargeType" data-label="出院方式" /></td>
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
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="MARRIAGE">婚姻</option>
                <option value="OCCUPATION">职业</option>
                <option value="NATION">民族</option>
                <option value="NATIVE">籍贯</option>
                <option value="ADMISSIONTYPE">入院途径</option>
                <option value="ADMISSIONAIM">入院目的</option>
                <option value="ILLNESSSTATE">入院病情</option>
                <option value="DISCHARGETYPE">出院方式</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="ADMISSIONDEPT">入院科室</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="ADMISSIONTYPE">入院途径</option>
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
