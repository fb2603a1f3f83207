<%@ Page Language="C#" Inherits="Web.Stat.Stat_Materl_Balance" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>物资结转统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Materl_Balance" data-show="Stat_Materl_Balance_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>结转日期从</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="b.BalanceDate" data-op=">=" data-label="结转日期从" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="b.BalanceDate" data-op="<=" data-label="结转日期至" /></td>
                    <td>库存科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="b.StockDept" data-label="库存科室" /></td>
                </tr>
                <tr>
                    <td>物资类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.MaterlClass" data-label="物资类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>生产厂家</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Manufacturer" runat="server" data-col="e.ManufacturerID" data-label="生产厂家">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>物资名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="b.MaterlCode" data-value="H_DrugCode" data-label="物资名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 MaterlCode, MaterlName from materl_Dict where MaterlName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by MaterlCode</cc1:AutoCompleteExtender></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGCLASS">物资类别</option>
                <option value="DRUGNAME">物资名称</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="STOCKDEPT">库存科室</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="DRUGCLASS">物资类别</option>
                <option value="MANUFACTURER">生产厂家</option>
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
    </div>
    </form>
</body>
</html>
