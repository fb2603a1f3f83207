<%@ Page Language="C#" Inherits="Web.Stat.Stat_Fee" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>收费统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Stat" data-class="Web.Stat.Stat_Fee" data-show="Stat_Fee_Show.aspx" data-prefix="Txt_Form_" data-text="TxtCon" data-update="U1">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td><select data-form="Txt_Form_DateType">
                        <option value="BillDate">收费（记账）日期</option>
                        <option value="SettleDate">结算日期（住院）</option>
                    </select></td>
                    <td><asp:TextBox ID="Txt_StartDate" runat="server" data-col="f.FeeDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="Txt_StopDate" runat="server" data-col="f.FeeDate" data-op="<=" data-label="结束日期" /></td>
                    <td>统计范围</td>
                    <td><label><input type="checkbox" id="Chk_OBill" checked="checked" />门诊</label>
                        <label><input type="checkbox" id="Chk_IBill" checked="checked" />住院</label>
                        <input type="hidden" id="OBillCon" data-form="Txt_Form_OBillCon" /><input type="hidden" id="IBillCon" data-form="Txt_Form_IBillCon" /></td>
                </tr>
                <tr>
                    <td>开单科室</td>
                    <td><asp:TextBox ID="Txt_OrderDept" runat="server" data-col="f.OrderDept" data-value="Hidden_OrderDept" data-label="开单科室" />
                        <asp:HiddenField ID="Hidden_OrderDept" runat="server" />
                        <cc1:AutoCompleteExtender ID="acName" runat="server" TargetControlID="Txt_OrderDept" HiddenFieldID="Hidden_OrderDept">select top 10 DeptID, DeptName from G_B_Dept where DeptName like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by DeptID</cc1:AutoCompleteExtender></td>
                    <td>开单医生</td>
                    <td><asp:TextBox ID="Txt_OrderDoctor" runat="server" data-col="f.OrderDoctor" data-value="Hidden_OrderDoctor" data-label="开单医生" />
                        <asp:HiddenField ID="Hidden_OrderDoctor" runat="server" />
                        <cc1:AutoCompleteExtender ID="auto_OrderDoctor" runat="server" TargetControlID="Txt_OrderDoctor" HiddenFieldID="Hidden_OrderDoctor">select top 10 WorkerID, Name from G_B_Worker where job='ys' and (Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%') order by WorkerID</cc1:AutoCompleteExtender></td>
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
                    <td>费别</td>
                    <td><asp:DropDownList ID="DDL_FeeType" runat="server" data-col="f.FeeType" data-label="费别" />
                        <input type="hidden" id="FeeTypes" data-col="f.FeeType" data-op="in" data-label="费别" /><a href="#" onclick="return Fee.feeTypes()">多选</a></td>
                    <td>病人</td>
                    <td><asp:TextBox ID="Txt_PatientID" runat="server" data-col="f.PatientID" data-value="Hidden_PatientID" data-label="病人" />
                        <asp:HiddenField ID="Hidden_PatientID" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PatientID" runat="server" TargetControlID="Txt_PatientID" HiddenFieldID="Hidden_PatientID">select top 10 PatientID, Name from Pat_Master_Info where Name like '%" + TextValue + "%' or PatientID like '%" + TextValue + "%' order by PatientID</cc1:AutoCompleteExtender></td>
                </tr>
                <tr>
                    <td>收费类别</td>
                    <td><asp:TextBox ID="Txt_PriceClass" runat="server" data-col="f.PriceClass" data-value="Hidden_PriceClass" data-label="收费类别" />
                        <asp:HiddenField ID="Hidden_PriceClass" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceClass" runat="server" TargetControlID="Txt_PriceClass" HiddenFieldID="Hidden_PriceClass">select top 10 classCode, className from G_B_Price_Class where className like '%" + TextValue + "%' or phoneticCode like '%" + TextValue + "%' order by classCode</cc1:AutoCompleteExtender></td>
                    <td>收费项目</td>
                    <td><asp:TextBox ID="Txt_PriceCode" runat="server" data-col="f.PriceCode" data-value="Hidden_PriceCode" data-label="收费项目" />
                        <asp:HiddenField ID="Hidden_PriceCode" runat="server" />
                        <cc1:AutoCompleteExtender ID="ac_PriceCode" runat="server" TargetControlID="Txt_PriceCode" HiddenFieldID="Hidden_PriceCode">select distinct top 10 code, Name from price_list where Name like '%" + TextValue + "%' or code like '%" + TextValue + "%' order by code</cc1:AutoCompleteExtender></td>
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
            </select>
            分组
            <select data-stat="Group">
                <option value="no">不分组</option>
                <option value="RECKONCLASS">核算类别</option>
                <option value="PRICECLASS">收费类别</option>
                <option value="FEETYPE">费别</option>
                <option value="ORDERDEPT">开单科室</option>
                <option value="PERFORMDEPT">执行科室</option>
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
        <input type="button" value="统计" onclick="Fee.run()" />
        <asp:TextBox ID="Txt_HospitalID" runat="server" style="display:none" />
        <asp:HiddenField ID="Hidden_HospitalID" runat="server" />
        <asp:HiddenField ID="Hidden_SubSysId" runat="server" />
        <asp:HiddenField ID="Hidden_SStatID" runat="server" />
        <asp:HiddenField ID="hidAccount" runat="server" />
    </div>
    </form>
    <script>
        // 统计范围：条件按所选的门诊、住院分别提交（两者都选为全院）；费别多选由 Stat_FeeType_______.aspx 返回
        var Fee = {
            run: function () {
                var con = Stat.conditions().cons.Con || ' and 1=1';
                document.getElementById('OBillCon').value = document.getElementById('Chk_OBill').checked ? con : '';
                document.getElementById('IBillCon').value = document.getElementById('Chk_IBill').checked ? con : '';
                Stat.run();
            },
            feeTypes: function () {
                var v = document.getElementById('FeeTypes').value;
                window.open('Stat_FeeType_______.aspx?FeeType=' + encodeURIComponent(v ? "('" + v.split(',').join("','") + "')" : ''), 'FeeType', 'width=320,height=400');
                return false;
            }
        };
        function FeeTypePicked(list) { document.getElementById('FeeTypes').value = list.join(','); }
        if (document.getElementById('hidAccount').value != '1') {
            var item = document.querySelector('#Sel_SItem option[value="ORDERDOCTOR"]');
            item.parentNode.removeChild(item);
        }
    </script>
</body>
</html>
