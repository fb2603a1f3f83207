<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Recipe" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品处方发药统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
    <script>
        // 起止日期分别限定发药明细的发药日期与退药明细的退药日期（Txt_Form_sRecipeWhere、Txt_Form_sReRecipeWhere）
        function runRecipe() {
            function v(id) { return document.getElementById(id).value.replace(/'/g, "''"); }
            function range(col) { return (v('Txt_StartDate') ? ' and ' + col + " >= '" + v('Txt_StartDate') + "'" : '') + (v('Txt_StopDate') ? ' and ' + col + " <= '" + v('Txt_StopDate') + "'" : ''); }
            document.getElementById('H_RecipeWhere').value = range('r.DispenseDate');
            document.getElementById('H_ReRecipeWhere').value = range('r.ReturnDate');
            Stat.run();
        }
        // 无“医生统计”权限时不按开单医生统计
        window.addEventListener('load', function () {
            if (document.getElementById('Hidden_Acount').value == '1') return;
            Array.prototype.slice.call(document.querySelectorAll('option[value="ORDERDOCTOR"]')).forEach(function (o) { o.parentNode.removeChild(o); });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Drug_Recipe" data-show="Stat_Drug_Recipe_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>发药/退药日期</td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" /></td>
                    <td>发药药房</td>
                    <td><asp:DropDownList ID="DDL_StockDept" runat="server" data-col="r.StockDept" data-label="发药药房" /></td>
                </tr>
                <tr>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="r.FeeType" data-label="费别" /></td>
                    <td>药品类别</td>
                    <td><asp:DropDownList ID="DDL_DrugClass" runat="server" data-col="e.DrugFlag" data-label="药品类别" /></td>
                    <td>药理分类</td>
                    <td><asp:DropDownList ID="DDL_Pharmacology_Class" runat="server" data-col="e.Pharmacology" data-op="like%" data-label="药理分类" /></td>
                </tr>
                <tr>
                    <td>毒麻性质</td>
                    <td><asp:DropDownList ID="DDL_Drug_Toxin" runat="server" data-col="e.Toxin" data-label="毒麻性质" /></td>
                    <td>基本药物</td>
                    <td><asp:DropDownList ID="DDL_Essentialflag" runat="server" data-col="isnull(drug_Info.Essentialflag,'0')" data-label="基本药物" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select data-stat="SItem">
                <option value="DRUGCODE">药品名称</option>
                <option value="DRUGCLASS">药品类别</option>
                <option value="PHARMACOLOGY">药理分类</option>
                <option value="DRUGFORM">剂型</option>
                <option value="STOCKDEPT">发药药房</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="FEETYPE">费别</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="WHOLESALEPRICE">进货价</option>
                <option value="DRUGCODE">药品名称</option>
                <option value="STOCKDEPT">发药药房</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="DRUGCLASS">药品类别</option>
                <option value="FEETYPE">费别</option>
            </select>
        </fieldset>
        <fieldset>
            <legend>保存的统计</legend>
            统计 <asp:DropDownList ID="DDL_SItemID" runat="server" data-stat="Presets" />
            名称 <input type="text" data-stat="SItemID" />
            标题 <input type="text" data-stat="Stitle" />
            <input type="button" value="保存" onclick="Stat.save()" />
            <input type="button" value="修改" onclick="Stat.update()" />
            <input type="button" value="删除" onclick="Stat.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="runRecipe()" />
        <input type="hidden" id="H_RecipeWhere" data-form="Txt_Form_sRecipeWhere" />
        <input type="hidden" id="H_ReRecipeWhere" data-form="Txt_Form_sReRecipeWhere" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="HidConfigFlag" runat="server" />
        <asp:HiddenField ID="Hidden_Acount" runat="server" />
    </div>
    </form>
</body>
</html>
