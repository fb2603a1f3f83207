<%@ Page Language="C#" Inherits="Web.Stat.Stat_Regist_Fee" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>门诊挂号收费统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Regist_Fee" data-show="Stat_Regist_Fee_Show.aspx" data-prefix="Txt_Form_"
        data-text="TxtCon" data-update="U1" data-sitem="<%= SItemID %>">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><select data-setcol="Txt_StartDate|Txt_StopDate">
                        <option value="f.FeeDate">收费日期</option>
                        <option value="f.VisitDate">就诊日期</option>
                        <option value="f.CheckoutDate">结账日期</option>
                    </select></td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="f.FeeDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="f.FeeDate" data-op="<=" data-label="结束日期" /></td>
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="f.FeeType" data-label="费别" /></td>
                </tr>
                <tr>
                    <td>开单科室</td>
                    <td><asp:DropDownList ID="DDL_OrderDept" runat="server" data-col="f.OrderDept" data-label="开单科室" onchange="RegistFee.fill('DDL_OrderDoctor', 'OrderDept=' + this.value)" /></td>
                    <td>开单医生</td>
                    <td><asp:DropDownList ID="DDL_OrderDoctor" runat="server" data-col="f.OrderDoctor" data-label="开单医生"><asp:ListItem Value="-1">请选择</asp:ListItem></asp:DropDownList></td>
                    <td>执行科室</td>
                    <td><asp:DropDownList ID="DDL_PerformDept" runat="server" data-col="f.PerformDept" data-label="执行科室" /></td>
                </tr>
                <tr>
                    <td>收款员</td>
                    <td><asp:DropDownList ID="DDL_OperatorNo" runat="server" data-col="f.OperatorNo" data-label="收款员" /></td>
                    <td>收费类别</td>
                    <td><asp:DropDownList ID="DDL_PriceClass" runat="server" data-col="f.PriceClass" data-label="收费类别" onchange="RegistFee.fill('DDL_PriceCode', 'PriceClass=' + this.value)" /></td>
                    <td>收费项目</td>
                    <td><asp:DropDownList ID="DDL_PriceCode" runat="server" data-col="f.PriceCode" data-label="收费项目"><asp:ListItem Value="-1">请选择</asp:ListItem></asp:DropDownList></td>
                </tr>
                <tr>
                    <td>发票项目</td>
                    <td><asp:DropDownList ID="DDL_InvoiceClass" runat="server" data-col="f.InvoiceClass" data-label="发票项目" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计项目</legend>
            统计项目
            <select id="Sel_SItem" data-stat="SItem">
                <option value="ORDERDEPT">开单科室</option>
                <option value="ORDERDOCTOR">开单医生</option>
                <option value="PERFORMDEPT">执行科室</option>
                <option value="OPERATOR">收款员</option>
                <option value="FEETYPE">费别</option>
                <option value="PRICECLASS">收费类别</option>
                <option value="INVOICECLASS">发票项目</option>
                <option value="PAYMENTTYPE">结算方式</option>
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="PERFORMDEPT">执行科室</option>
                <option value="OPERATOR">收款员</option>
                <option value="FEETYPE">费别</option>
                <option value="PRICECLASS">收费类别</option>
                <option value="INVOICECLASS">发票项目</option>
                <option value="RECKONCLASS">核算类别</option>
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
        <asp:HiddenField ID="hidAccount" runat="server" />
    </div>
    </form>
    <script>
        // 开单科室的医生、收费类别的收费项目由 Stat_OBill_Fee1.ashx 取得；无“医生统计”权限时不按开单医生统计
        var RegistFee = {
            fill: function (id, query) {
                var list = document.getElementById(id), x = new XMLHttpRequest();
                list.options.length = 1;
                if (/=-1$/.test(query)) return;
                x.open('GET', 'Stat_OBill_Fee1.ashx?' + query, true);
                x.onload = function () {
                    JSON.parse(x.responseText).forEach(function (r) {
                        var v = Object.keys(r).map(function (k) { return r[k]; });
                        list.options.add(new Option(v[1], v[0]));
                    });
                };
                x.send();
            }
        };
        if (document.getElementById('hidAccount').value != '1') {
            var item = document.querySelector('#Sel_SItem option[value="ORDERDOCTOR"]');
            item.parentNode.removeChild(item);
        }
    </script>
</body>
</html>
