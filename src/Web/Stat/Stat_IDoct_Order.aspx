<%@ Page Language="C#" Inherits="Web.Stat.Stat_IDoct_Order" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>住院病人医嘱统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_IDoct_Order" data-show="Stat_IDoct_Order_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td colspan="2">
                        <asp:RadioButton ID="RB_Conditions_StartDate" runat="server" GroupName="C_Date" Text="开始日期" Checked="true" data-column="o.StartDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_OrderDate" runat="server" GroupName="C_Date" Text="开单日期" data-column="o.OrderDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_NurseDate" runat="server" GroupName="C_Date" Text="校对日期" data-column="o.NurseDate" data-setcol="TXT_StartDate|TXT_StopDate" />
                        <asp:RadioButton ID="RB_Conditions_StopDate" runat="server" GroupName="C_Date" Text="停止日期" data-column="o.StopDate" data-setcol="TXT_StartDate|TXT_StopDate" /></td>
                    <td>开始</td>
                    <td><asp:TextBox ID="TXT_StartDate" runat="server" data-col="o.StartDate" data-op=">=" data-label="开始日期" /></td>
                    <td>结束</td>
                    <td><asp:TextBox ID="TXT_StopDate" runat="server" data-col="o.StartDate" data-op="<=" data-label="结束日期" /></td>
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
                    <td>开单医生</td>
                    <td><asp:DropDownList ID="DDL_SDoctor" runat="server" data-col="o.OrderDoctor" data-label="开单医生" /></td>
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
                    <td>长期/临时</td>
                    <td><asp:DropDownList ID="DDL_Conditions_RepeatFlag" runat="server" data-col="o.RepeatFlag" data-label="长期/临时">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>长期</asp:ListItem><asp:ListItem>临时</asp:ListItem></asp:DropDownList></td>
                    <td>医嘱类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_OrderClass" runat="server" data-col="o.OrderClass" data-label="医嘱类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>医嘱内容</td>
                    <td><asp:TextBox ID="DDL_Conditions_OrderCode" runat="server" data-col="o.OrderText" data-op="like" data-label="医嘱内容" /></td>
                </tr>
                <tr>
                    <td>给药途径</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Administration" runat="server" data-col="o.Administration" data-label="给药途径">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>医嘱状态</td>
                    <td><asp:DropDownList ID="DDL_Conditions_OrderStatus" runat="server" data-col="o.OrderStatus" data-label="医嘱状态">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>新开</asp:ListItem><asp:ListItem>执行</asp:ListItem><asp:ListItem>停止</asp:ListItem><asp:ListItem>作废</asp:ListItem></asp:DropDownList></td>
                    <td>校对护士</td>
                    <td><asp:TextBox ID="TXT_Conditions_Nurse" runat="server" data-col="o.Nurse" data-value="H_NurseID" data-label="校对护士" />
                        <asp:HiddenField ID="H_NurseID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_Nurse" runat="server" TargetControlID="TXT_Conditions_Nurse" HiddenFieldID="H_NurseID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="ORDERCLASS">医嘱类别</option>
                <option value="ORDERNAME">医嘱内容</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="ADMINISTRATION">给药途径</option>
                <option value="REPEATFLAG">长期/临时</option>
                <option value="ORDERSTATUS">医嘱状态</option>
                <option value="NURSE">校对护士</option>
                <option value="ADMISSIONDEPT">入院科室</option>
                <option value="DISCHARGEDEPT">出院科室</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
                <option value="OCCUPATION">职业</option>
                <option value="ADMISSIONTYPE">入院途径</option>
                <option value="DISCHARGETYPE">出院方式</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="ORDERCLASS">医嘱类别</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="REPEATFLAG">长期/临时</option>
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
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
