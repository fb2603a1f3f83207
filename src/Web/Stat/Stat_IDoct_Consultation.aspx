<%@ Page Language="C#" Inherits="Web.Stat.Stat_IDoct_Consultation" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院会诊统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_IDoct_Consultation" data-show="Stat_IDoct_Consultation_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="2">
                        <asp:RadioButton ID="RB_Conditions_VisitDate" runat="server" GroupName="C_Date" Text="会诊日期" Checked="true" data-column="c.ConsultationDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_C_FeeDate" runat="server" GroupName="C_Date" Text="收费日期" data-column="c.FeeDate" data-setcol="TB_StartDate|TB_StopDate" /></td>
                    <td>开始</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="c.ConsultationDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="c.ConsultationDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>申请医生</td>
                    <td><asp:DropDownList ID="DDL_SDoctor" runat="server" data-col="c.ApplyDoctor" data-label="申请医生" /></td>
                    <td>会诊医生</td>
                    <td><asp:TextBox ID="TB_Conditions_ConsultationDoctor" runat="server" data-col="c.ConsultationDoctor" data-value="H_ConsultationDoctorID" data-label="会诊医生" />
                        <asp:HiddenField ID="H_ConsultationDoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ConsultationDoctor" runat="server" TargetControlID="TB_Conditions_ConsultationDoctor" HiddenFieldID="H_ConsultationDoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>会诊科室</td>
                    <td><asp:TextBox ID="TB_Conditions_ConsultationDept" runat="server" data-col="c.ConsultationDept" data-value="H_ConsultationDeptID" data-label="会诊科室" />
                        <asp:HiddenField ID="H_ConsultationDeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_ConsultationDept" runat="server" TargetControlID="TB_Conditions_ConsultationDept" HiddenFieldID="H_ConsultationDeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>会诊医生职称</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Title" runat="server" data-col="cw.TitleCode" data-label="职称">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_FeeType" runat="server" data-col="a.FeeType" data-label="费别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Sex" runat="server" data-col="p.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>年龄从</td>
                    <td><asp:TextBox ID="TB_Conditions_SmallAge" runat="server" data-col="a.Age" data-op=">=" data-label="最小年龄" /></td>
                    <td>到</td>
                    <td><asp:TextBox ID="TB_Conditions_BigAge" runat="server" data-col="a.Age" data-op="<=" data-label="最大年龄" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="CONSULTATIONDEPT">会诊科室</option>
                <option value="CONSULTATIONDOCTOR">会诊医生</option>
                <option value="APPLYDEPT">申请科室</option>
                <option value="APPLYDOCTOR">申请医生</option>
                <option value="TITLE">职称</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="CONSULTATIONDEPT">会诊科室</option>
                <option value="APPLYDEPT">申请科室</option>
                <option value="TITLE">职称</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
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
    </div>
    </form>
</body>
</html>
