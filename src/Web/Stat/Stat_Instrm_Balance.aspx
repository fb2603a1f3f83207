<%@ Page Language="C#" Inherits="Web.Stat.Stat_Instrm_Balance" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>设备结转统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Instrm_Balance" data-show="Stat_Instrm_Balance_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>结转日期从</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="b.BalanceDate" data-op=">=" data-label="结转日期从" /></td>
                    <td>结转日期至</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="b.BalanceDate" data-op="<=" data-label="结转日期至" /></td>
                    <td>库存科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="b.StockDept" data-label="库存科室" /></td>
                </tr>
                <tr>
                    <td>设备类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.InstrmClass" data-label="设备类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>设备名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="b.InstrmCode" data-value="H_DrugCode" data-label="设备名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 InstrmCode, InstrmName from instrm_Dict where InstrmName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by InstrmCode</cc1:AutoCompleteExtender></td>
                    <td>生产厂家</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Manufacturer" runat="server" data-col="e.ManufacturerID" data-label="生产厂家">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGCLASS">设备类别</option>
                <option value="DRUGNAME">设备名称</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="STOCKDEPT">库存科室</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="DRUGCLASS">设备类别</option>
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
