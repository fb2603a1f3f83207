<%@ Page Language="C#" Inherits="Web.Stat.Stat_Regist_CheckOut" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>门诊挂号结账统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <uc:UCProgress ID="UCProgress1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Regist_CheckOut" data-show="Stat_Regist_CheckOut_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><select id="ddl_C_Date" runat="server" data-setcol="Txt_StartDate|Txt_StopDate">
                        <option value="c.CheckoutDate">结账日期</option>
                        <option value="c.TallyDate">记账日期</option>
                    </select></td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="c.CheckoutDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="c.CheckoutDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>收款员</td>
                    <td><asp:DropDownList ID="DDL_OperatorNo" runat="server" data-col="c.OperatorNo" data-label="收款员" /></td>
                    <td>记账员</td>
                    <td><asp:DropDownList ID="DDL_TallyOperator" runat="server" data-col="c.TallyOperator" data-label="记账员" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="OPERATOR">收款员</option>
                <option value="TALLYOPERATOR">记账员</option>
                <option value="CHECKOUTDATE">结账日期</option>
                <option value="TALLYDATE">记账日期</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="OPERATOR">收款员</option>
                <option value="TALLYOPERATOR">记账员</option>
                <option value="CHECKOUTDATE">结账日期</option>
                <option value="TALLYDATE">记账日期</option>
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
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
