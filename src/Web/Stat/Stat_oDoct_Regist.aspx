<%@ Page Language="C#" Inherits="Web.Stat.Stat_oDoct_Regist" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>门诊接诊统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_oDoct_Regist" data-show="Stat_ODoct_Regist_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><asp:RadioButton ID="RB_Conditions_RegistDate" runat="server" GroupName="DateType" Checked="true" Text="挂号日期" data-column="r.RegistDate" data-setcol="TB_StartDate|TB_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_VisitDate" runat="server" GroupName="DateType" Text="就诊日期" data-column="r.VisitDate" data-setcol="TB_StartDate|TB_StopDate" /></td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="r.RegistDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="r.RegistDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>科室</td>
                    <td><asp:TextBox ID="TB_Conditions_Dept" runat="server" data-col="r.DeptID" data-value="H_DeptID" data-label="科室" />
                        <asp:HiddenField ID="H_DeptID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Dept" runat="server" TargetControlID="TB_Conditions_Dept" HiddenFieldID="H_DeptID">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>医生</td>
                    <td><asp:TextBox ID="TB_Conditions_Doctor" runat="server" data-col="r.DoctorID" data-value="H_DoctorID" data-label="医生" />
                        <asp:HiddenField ID="H_DoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Doctor" runat="server" TargetControlID="TB_Conditions_Doctor" HiddenFieldID="H_DoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>挂号员</td>
                    <td><asp:TextBox ID="TB_Conditions_RegistOperator" runat="server" data-col="r.RegistOperator" data-value="H_RegistOperatorID" data-label="挂号员" />
                        <asp:HiddenField ID="H_RegistOperatorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_RegistOperator" runat="server" TargetControlID="TB_Conditions_RegistOperator" HiddenFieldID="H_RegistOperatorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>挂号类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_RegistID" runat="server" data-col="r.RegistID" data-label="挂号类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>出诊类别</td>
                    <td><asp:DropDownList ID="DDL_RegistType" runat="server" data-col="r.RegistType" data-label="出诊类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>时段</td>
                    <td><asp:DropDownList ID="DDL_Conditions_TimeSlice" runat="server" data-col="r.TimeSlice" data-label="时段">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_FeeType" runat="server" data-col="r.FeeType" data-label="费别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Sex" runat="server" data-col="r.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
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
                <option value="ONDUTYDOCTOR">医生</option>
                <option value="DEPT">科室</option>
                <option value="REGISTID">挂号类别</option>
                <option value="REGISTTYPE">出诊类别</option>
                <option value="TIMESLICE">时段</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="REGISTDATE">挂号日期</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="TIMESLICE">时段</option>
                <option value="REGISTID">挂号类别</option>
                <option value="REGISTTYPE">出诊类别</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="DEPT">科室</option>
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
        <asp:TextBox ID="TB_HospitalID" runat="server" style="display:none" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
