<%@ Page Language="C#" Inherits="Web.Stat.Stat_EMRQC_MrQuality" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>病历质量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_EMRQC_MrQuality" data-show="Stat_EMRQC_MrQuality_Insert.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>检查日期</td>
                    <td colspan="3"><asp:TextBox ID="Txt_StartDate" runat="server" data-col="r.CheckDate" data-op=">=" data-label="开始日期" />
                        至 <asp:TextBox ID="Txt_StopDate" runat="server" data-col="r.CheckDate" data-op="<=" data-suffix=" 23:59:59" data-label="结束日期" /></td>
                    <td>质控类型</td>
                    <td><select data-col="r.QcType" data-label="质控类型"><option value="">全部</option><option value="1">环节质控</option><option value="2">科室质控</option><option value="3">终末质控</option></select></td>
                </tr>
                <tr>
                    <td>科室</td>
                    <td><asp:TextBox ID="Txt_OrderDept" runat="server" data-col="r.DeptID" data-value="Hidden_OrderDept" data-label="科室" />
                        <asp:HiddenField ID="Hidden_OrderDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName" runat="server" TargetControlID="Txt_OrderDept" HiddenFieldID="Hidden_OrderDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>医生</td>
                    <td><asp:TextBox ID="Txt_OrderDoctor" runat="server" data-col="r.DoctorID" data-value="Hidden_OrderDoctor" data-label="医生" />
                        <asp:HiddenField ID="Hidden_OrderDoctor" runat="server" />
                        <cc1:AutoCompleteExtender ID="auto_OrderDoctor" runat="server" TargetControlID="Txt_OrderDoctor" HiddenFieldID="Hidden_OrderDoctor">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>病历类型</td>
                    <td><select data-col="r.MrClass" data-label="病历类型"><option value="">全部</option><option>住院病历</option><option>门诊病历</option></select></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DOCTOR">医生</option>
                <option value="DEPT">科室</option>
                <option value="CHECKER">检查人</option>
            </select>
            统计周期
            <select data-stat="Group">
                <option value="MONTH">月</option>
                <option value="DAY">日</option>
                <option value="YEAR">年</option>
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
