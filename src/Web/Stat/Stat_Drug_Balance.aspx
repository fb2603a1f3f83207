<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Balance" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品结转统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Drug_Balance" data-show="Stat_Drug_Balance_Show.aspx" data-prefix="tb_Form_"
        data-text="StrCondition" data-update="U2" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>结转日期</td>
                    <td><asp:TextBox ID="TB_StartDate" runat="server" data-col="b.BalanceDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="TB_StopDate" runat="server" data-col="b.BalanceDate" data-op="<=" data-label="结束日期" /></td>
                    <td>库存科室</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="b.StockDept" data-label="库存科室" /></td>
                </tr>
                <tr>
                    <td>药品名称</td>
                    <td><asp:TextBox ID="TB_Conditions_DrugName" runat="server" data-col="b.DrugCode" data-value="H_DrugCode" data-label="药品名称" />
                        <asp:HiddenField ID="H_DrugCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ACT_DrugName" runat="server" TargetControlID="TB_Conditions_DrugName" HiddenFieldID="H_DrugCode">select top 10 DrugCode, DrugName from drug_Dict where DrugName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DrugCode</cc1:AutoCompleteExtender></td>
                    <td>药品类别</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugFlag" runat="server" data-col="e.DrugFlag" data-label="药品类别">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>药理分类</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Pharmacology" runat="server" data-col="e.Pharmacology" data-op="like%" data-label="药理分类">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>毒麻性质</td>
                    <td><asp:DropDownList ID="DDL_Conditions_Toxin" runat="server" data-col="e.Toxin" data-label="毒麻性质">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>剂型</td>
                    <td><asp:DropDownList ID="DDL_Conditions_DrugForm" runat="server" data-col="e.DrugForm" data-label="剂型">
                        <asp:ListItem Value="">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>基本药物</td>
                    <td><asp:DropDownList ID="DDL_Essentialflag" runat="server" data-col="isnull(drug_Info.Essentialflag,'0')" data-label="基本药物" /></td>
                </tr>
                <tr>
                    <td>新药</td>
                    <td><asp:DropDownList ID="DDL_Conditions_NewDrugFlag" runat="server" data-col="drug_Info.NewDrugFlag" data-label="新药">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                    <td>皮试</td>
                    <td><asp:DropDownList ID="DDL_Conditions_SkinTestFlag" runat="server" data-col="drug_Info.SkinTestFlag" data-label="皮试">
                        <asp:ListItem Value="">请选择</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGCLASS">药品类别</option>
                <option value="DRUGNAME">药品名称</option>
                <option value="PHARMACOLOGY">药理分类</option>
                <option value="TOXIN">毒麻性质</option>
                <option value="DRUGFORM">剂型</option>
                <option value="MANUFACTURER">生产厂家</option>
                <option value="STOCKDEPT">库存科室</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="STOCKDEPT">库存科室</option>
                <option value="DRUGCLASS">药品类别</option>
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
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
    </div>
    </form>
</body>
</html>
