<%@ Page Language="C#" Inherits="Web.Stat.Stat_OBill_Fee" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>门诊收费统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_OBill_Fee" data-show="Stat_OBill_Fee_Show.aspx" data-prefix="Txt_Form_"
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
                    <td><asp:TextBox ID="Txt_OrderDept" runat="server" data-col="f.OrderDept" data-value="Hidden_OrderDept" data-label="开单科室" />
                        <asp:HiddenField ID="Hidden_OrderDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName" runat="server" TargetControlID="Txt_OrderDept" HiddenFieldID="Hidden_OrderDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>开单医生</td>
                    <td><asp:TextBox ID="Txt_OrderDoctor" runat="server" data-col="f.OrderDoctor" data-value="Hidden_OrderDoctor" data-label="开单医生" />
                        <asp:HiddenField ID="Hidden_OrderDoctor" runat="server" />
                        <cc1:AutoCompleteExtender ID="auto_OrderDoctor" runat="server" TargetControlID="Txt_OrderDoctor" HiddenFieldID="Hidden_OrderDoctor">select top 10 WorkerID, Name from G_B_Worker where job='ys' and (Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by WorkerID</cc1:AutoCompleteExtender>
                        <select id="Sel_OrderDoctor" title="本科室医生" onfocus="OBillFee.doctors(this)" onchange="OBillFee.pick(this)"><option value="">本科室医生</option></select></td>
                    <td>执行科室</td>
                    <td><asp:TextBox ID="Txt_PerformDept" runat="server" data-col="f.PerformDept" data-value="Hidden_PerformDept" data-label="执行科室" />
                        <asp:HiddenField ID="Hidden_PerformDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PerformDept" runat="server" TargetControlID="Txt_PerformDept" HiddenFieldID="Hidden_PerformDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>收款员</td>
                    <td><asp:TextBox ID="Txt_OperatorNo" runat="server" data-col="f.OperatorNo" data-value="Hidden_OperatorNo" data-label="收款员" />
                        <asp:HiddenField ID="Hidden_OperatorNo" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_OperatorNo" runat="server" TargetControlID="Txt_OperatorNo" HiddenFieldID="Hidden_OperatorNo">select top 10 WorkerID, Name from G_B_Worker where OperatorType='B1' and (Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>结算方式</td>
                    <td><asp:DropDownList ID="ddlPayment" runat="server" data-col="f.PaymentType" data-label="结算方式" /></td>
                    <td>收费类别</td>
                    <td><asp:TextBox ID="Txt_PriceClass" runat="server" data-col="f.PriceClass" data-value="Hidden_PriceClass" data-label="收费类别" />
                        <asp:HiddenField ID="Hidden_PriceClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceClass" runat="server" TargetControlID="Txt_PriceClass" HiddenFieldID="Hidden_PriceClass">select top 10 classCode, className from G_B_Price_Class where className like '%" + TextValue + "%' or phoneticCode like '%" + TextValue + "%' order by classCode</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>收费项目</td>
                    <td><asp:TextBox ID="Txt_PriceCode" runat="server" data-col="f.PriceCode" data-value="Hidden_PriceCode" data-label="收费项目" />
                        <asp:HiddenField ID="Hidden_PriceCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceCode" runat="server" TargetControlID="Txt_PriceCode" HiddenFieldID="Hidden_PriceCode">select distinct top 10 code, Name from price_list where Name like '%" + TextValue + "%' or code like '%" + TextValue + "%' order by code</cc1:AutoCompleteExtender></td>
                    <td>发票项目</td>
                    <td><asp:TextBox ID="Txt_InvoiceClass" runat="server" data-col="f.InvoiceClass" data-value="Hidden_InvoiceClass" data-label="发票项目" />
                        <asp:HiddenField ID="Hidden_InvoiceClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_InvoiceClass" runat="server" TargetControlID="Txt_InvoiceClass" HiddenFieldID="Hidden_InvoiceClass">select top 10 classCode, classname from G_B_obill_invoice_class where classname like '%" + TextValue + "%' or phoneticCode like '%" + TextValue + "%' order by classCode</cc1:AutoCompleteExtender></td>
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
            分组（列）
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="RECKONCLASS">核算类别</option>
                <option value="PRICECLASS">收费类别</option>
                <option value="INVOICECLASS">发票项目</option>
                <option value="FEETYPE">费别</option>
                <option value="PAYMENTTYPE">结算方式</option>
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
        // 开单科室的医生由 Stat_OBill_Fee1.ashx 取得；无“医生统计”权限时不按开单医生统计
        var OBillFee = {
            doctors: function (list) {
                var dept = document.getElementById('Hidden_OrderDept').value, x = new XMLHttpRequest();
                if (!dept || list.getAttribute('data-dept') == dept) return;
                x.open('GET', 'Stat_OBill_Fee1.ashx?OrderDept=' + encodeURIComponent(dept), true);
                x.onload = function () {
                    list.options.length = 1;
                    JSON.parse(x.responseText).forEach(function (r) { list.options.add(new Option(r.Name, r.WorkerID)); });
                    list.setAttribute('data-dept', dept);
                };
                x.send();
            },
            pick: function (list) {
                document.getElementById('Txt_OrderDoctor').value = list.value ? list.options[list.selectedIndex].text : '';
                document.getElementById('Hidden_OrderDoctor').value = list.value;
            }
        };
        if (document.getElementById('hidAccount').value != '1') {
            var item = document.querySelector('#Sel_SItem option[value="ORDERDOCTOR"]');
            item.parentNode.removeChild(item);
        }
    </script>
</body>
</html>
