<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Pay" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>药品付款统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
    <script src="js/DrugInvoice.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Invoice" data-class="Web.Stat.Stat_Drug_Pay" data-statid="药品付款" data-show="Stat_Drug_Pay_Show.aspx" data-hospital="y.HospitalID"
        data-from="drug_Pay y left join drug_Manufacturer s on s.HospitalID=y.HospitalID and s.ManufacturerID=y.SupplyID left join G_B_Dept d on d.HospitalID=y.HospitalID and d.DeptID=y.StockDept left join G_B_Worker o on o.HospitalID=y.HospitalID and o.WorkerID=y.PayOperator"
        data-select="count(*) |付款笔数|, sum(y.InvoiceFee) |发票金额|, sum(y.PayFee) |付款金额|, sum(y.InvoiceFee-y.PayFee) |欠款金额|">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>付款日期</td>
                    <td><asp:TextBox ID="txt_Start" runat="server" data-col="y.PayDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="txt_Stop" runat="server" data-col="y.PayDate" data-op="<=" data-label="结束日期" /></td>
                    <td>库房科室</td>
                    <td><asp:DropDownList ID="drop_StockDept" runat="server" data-col="y.StockDept" data-label="库房科室" /></td>
                </tr>
                <tr>
                    <td>付款人</td>
                    <td><asp:TextBox ID="txt_PayOperator" runat="server" data-col="y.PayOperator" data-value="h_DoctorID" data-label="付款人" />
                        <asp:HiddenField ID="h_DoctorID" runat="server" />
                        <cc1:AutoCompleteExtender ID="acDoctorName" runat="server" TargetControlID="txt_PayOperator" HiddenFieldID="h_DoctorID">select top 10 WorkerID, Name from G_B_Worker where Name like '%" + TextValue + "%' or PhoneticCode like '%" + TextValue + "%' order by WorkerID</cc1:AutoCompleteExtender></td>
                    <td>付款方式</td>
                    <td><asp:DropDownList ID="drop_SettlePayMent" runat="server" data-col="y.PaymentType" data-label="付款方式" /></td>
                </tr>
                <tr>
                    <td>发票金额不少于</td>
                    <td><asp:TextBox ID="txt_InvoiceFee" runat="server" data-col="y.InvoiceFee" data-op=">=" data-label="发票金额不少于" /></td>
                    <td>欠款金额不少于</td>
                    <td><asp:TextBox ID="txt_OverFee" runat="server" data-col="cast(y.InvoiceFee-y.PayFee as decimal(18,2))" data-op=">=" data-label="欠款金额不少于" /></td>
                </tr>
            </table>
        </fieldset>
        <fieldset>
            <legend>统计</legend>
            统计 <asp:DropDownList ID="drop_Stat" runat="server" />
            名称 <input type="text" id="txt_ItemName" />
            标题 <input type="text" id="txt_Title" />
            统计项目 <select id="sel_Item">
                <option value="s.ManufacturerName |供货单位|">供货单位</option>
                <option value="y.PaymentType |付款方式|">付款方式</option>
                <option value="o.Name |付款人|">付款人</option>
                <option value="d.DeptName |库房科室|">库房科室</option>
            </select>
            分组 <select id="sel_Group">
                <option value="">不分组</option>
                <option value="d.DeptName |库房科室|">库房科室</option>
                <option value="y.PaymentType |付款方式|">付款方式</option>
                <option value="s.ManufacturerName |供货单位|">供货单位</option>
            </select>
            <input type="button" value="保存" onclick="DrugInvoice.save()" />
            <input type="button" value="删除" onclick="DrugInvoice.remove()" />
        </fieldset>
        <input type="button" value="统计" onclick="DrugInvoice.run()" />
        <input type="button" value="导出" onclick="DrugInvoice.toExcel()" />
        <asp:HiddenField ID="h_HospitalID" runat="server" />
    </div>
    </form>
</body>
</html>
