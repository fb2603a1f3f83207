<%@ Page Language="C#" Inherits="Web.Stat.Stat_Case_WorkLoad" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>归档工作量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Case_WorkLoad" data-show="Stat_Case_WorkLoad_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="2">
                        <asp:RadioButton ID="RB_Conditions_CatalogDate" runat="server" GroupName="C_Date" Text="归档日期" Checked="true" data-column="a.CatalogDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_DischargeDate" runat="server" GroupName="C_Date" Text="出院日期" data-column="a.DischargeDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_AdmitDate" runat="server" GroupName="C_Date" Text="入院日期" data-column="a.AdmissionDate" data-setcol="TXT_StartDate|TXT_StopDate" /></td>
                    <td>开始</td>
                    <td><asp:TextBox ID="TXT_StartDate" runat="server" data-col="a.CatalogDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束</td>
                    <td><asp:TextBox ID="TXT_StopDate" runat="server" data-col="a.CatalogDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>诊断类型</td>
                    <td><asp:DropDownList ID="ddlDiagnosisType" runat="server" data-col="g.DiagnosisType" data-label="诊断类型">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>诊断</td>
                    <td><asp:TextBox ID="txtClinicDiag" runat="server" data-col="g.DiagnosisCode" data-value="hidClinicDiagCode" data-label="诊断" />
                        <asp:HiddenField ID="hidClinicDiagCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName_Diag" runat="server" TargetControlID="txtClinicDiag" HiddenFieldID="hidClinicDiagCode">select top 10 DiagnosisCode, DiagnosisName from Pat_Diagnosis where DiagnosisName like '%" + TextValue + "%' or DiagnosisCode like '%" + TextValue + "%' group by DiagnosisCode, DiagnosisName order by DiagnosisCode</cc1:AutoCompleteExtender></td>
                    <td>手术</td>
                    <td><asp:TextBox ID="txtOperation" runat="server" data-col="o.OperationCode" data-value="hidOperationCode" data-label="手术" />
                        <asp:HiddenField ID="hidOperationCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName_Operation" runat="server" TargetControlID="txtOperation" HiddenFieldID="hidOperationCode">select top 10 OperationCode, OperationName from Pat_Operation where OperationName like '%" + TextValue + "%' or OperationCode like '%" + TextValue + "%' group by OperationCode, OperationName order by OperationCode</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>出院科室</td>
                    <td><asp:TextBox ID="TXT_Conditions_DischargeDept" runat="server" data-col="a.DischargeDept" data-value="H_DischargeDeptID" data-label="出院科室" />
                        <asp:HiddenField ID="H_DischargeDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DischargeDept" runat="server" TargetControlID="TXT_Conditions_DischargeDept" HiddenFieldID="H_DischargeDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>出院方式</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DischargeType" runat="server" data-col="a.DischargeType" data-label="出院方式">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="CATALOGER">归档人</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="DISCHARGETYPE">出院方式</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="CATALOGER">归档人</option>
                <option value="DISCHARGEDEPT">出院科室</option>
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
    </div>
    </form>
</body>
</html>
