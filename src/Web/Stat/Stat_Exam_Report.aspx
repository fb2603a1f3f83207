<%@ Page Language="C#" Inherits="Web.Stat.Stat_Exam_Report" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>检查报告统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Exam_Report" data-show="Stat_Exam_Report_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>日期</td>
                    <td colspan="5">
                        <input type="radio" name="DateType" id="RBL_C_ReqDate" value="a.ReqDate" data-setcol="Txt_StartDate|Txt_StopDate" checked="checked" /><label for="RBL_C_ReqDate">申请日期</label>
                        <input type="radio" name="DateType" id="RBL_C_ExamDate" value="a.ExamDate" data-setcol="Txt_StartDate|Txt_StopDate" /><label for="RBL_C_ExamDate">检查日期</label>
                        <input type="radio" name="DateType" id="RBL_C_ReportDate" value="a.ReportDate" data-setcol="Txt_StartDate|Txt_StopDate" /><label for="RBL_C_ReportDate">报告日期</label>
                        <asp:TextBox ID="Txt_StartDate" runat="server" data-col="a.ReqDate" data-op=">=" data-label="开始日期" />
                        至 <asp:TextBox ID="Txt_StopDate" runat="server" data-col="a.ReqDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>检查类别</td>
                    <td><asp:DropDownList ID="DDL_ExamClass" runat="server" data-col="a.ExamClass" data-label="检查类别" /></td>
                </tr>
                <tr>
                    <td>申请科室</td>
                    <td><asp:TextBox ID="Txt_ReqDept" runat="server" data-col="a.ReqDept" data-value="Hidden_ReqDept" data-label="申请科室" />
                        <asp:HiddenField ID="Hidden_ReqDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_ReqDept" runat="server" TargetControlID="Txt_ReqDept" HiddenFieldID="Hidden_ReqDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>执行科室</td>
                    <td><asp:TextBox ID="Txt_PerformDept" runat="server" data-col="a.PerformDept" data-value="Hidden_PerformDept" data-label="执行科室" />
                        <asp:HiddenField ID="Hidden_PerformDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PerformDept" runat="server" TargetControlID="Txt_PerformDept" HiddenFieldID="Hidden_PerformDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>病人来源</td>
                    <td><asp:DropDownList ID="DDL_PatientSource" runat="server" data-col="a.PatientSource" data-label="病人来源">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>门诊</asp:ListItem><asp:ListItem>住院</asp:ListItem><asp:ListItem>体检</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>项目</td>
                    <td><asp:TextBox ID="Txt_PriceName" runat="server" data-col="i.PriceCode" data-value="Hidden_PriceCode" data-label="项目" />
                        <asp:HiddenField ID="Hidden_PriceCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceName" runat="server" TargetControlID="Txt_PriceName" HiddenFieldID="Hidden_PriceCode">select top 10 code, Name from price_list where StopDate is null and Name like '%" + TextValue + "%' order by code</cc1:AutoCompleteExtender></td>
                    <td>费用</td>
                    <td colspan="3"><asp:TextBox ID="Txt_Fee1" runat="server" data-col="i.Fee" data-op=">=" data-label="费用从" />
                        至 <asp:TextBox ID="Txt_Fee2" runat="server" data-col="i.Fee" data-op="<=" data-label="费用至" /></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="p.FeeType" data-label="费别" /></td>
                    <td>性别</td>
                    <td><asp:DropDownList ID="DDL_Sex" runat="server" data-col="p.Sex" data-label="性别">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>男</asp:ListItem><asp:ListItem>女</asp:ListItem></asp:DropDownList></td>
                    <td>年龄</td>
                    <td><asp:TextBox ID="Txt_Age1" runat="server" data-col="a.Age" data-op=">=" data-label="年龄从" />
                        至 <asp:TextBox ID="Txt_Age2" runat="server" data-col="a.Age" data-op="<=" data-label="年龄至" /></td>
                </tr>
                <tr>
                    <td>国籍</td>
                    <td><asp:DropDownList ID="DDL_Country" runat="server" data-col="p.CountryCode" data-label="国籍" /></td>
                </tr>
                <tr>
                    <td>婚姻</td>
                    <td><asp:DropDownList ID="DDL_Marriage" runat="server" data-col="p.Marriage" data-label="婚姻">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem>未婚</asp:ListItem><asp:ListItem>已婚</asp:ListItem><asp:ListItem>离异</asp:ListItem><asp:ListItem>丧偶</asp:ListItem></asp:DropDownList></td>
                    <td>民族</td>
                    <td><asp:TextBox ID="Txt_Nation" runat="server" data-col="p.Nation" data-value="Hidden_Nation" data-label="民族" />
                        <asp:HiddenField ID="Hidden_Nation" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_Nation" runat="server" TargetControlID="Txt_Nation" HiddenFieldID="Hidden_Nation">select distinct top 10 Nation, Nation from Pat_Master_Info where Nation like '%" + TextValue + "%'</cc1:AutoCompleteExtender></td>
                    <td>籍贯</td>
                    <td><asp:TextBox ID="Txt_Native" runat="server" data-col="p.NativePlace" data-value="Hidden_Native" data-label="籍贯" />
                        <asp:HiddenField ID="Hidden_Native" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_Native" runat="server" TargetControlID="Txt_Native" HiddenFieldID="Hidden_Native">select distinct top 10 NativePlace, NativePlace from Pat_Master_Info where NativePlace like '%" + TextValue + "%'</cc1:AutoCompleteExtender></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="PERFORMDEPT">执行科室</option>
                <option value="REQDEPT">申请科室</option>
                <option value="REQDOCTOR">申请医生</option>
                <option value="EXAMCLASS">类别</option>
                <option value="ITEM">项目</option>
                <option value="PATIENTSOURCE">病人来源</option>
                <option value="FEETYPE">费别</option>
                <option value="SEX">性别</option>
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
        <asp:TextBox ID="Txt_HospitalID" runat="server" Visible="false" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
