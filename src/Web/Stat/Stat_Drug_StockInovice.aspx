<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_StockInovice" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>采购发票统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script src="js/Stat.js"></script>
    <script src="js/DrugInvoice.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <div id="Invoice" data-class="Web.Stat.Stat_Drug_StockInovice" data-statid="采购发票" data-show="Stat_Drug_StockInvoiceShow.aspx" data-hospital="i.HospitalID"
        data-from="drug_StockInvoice i left join drug_Manufacturer s on s.HospitalID=i.HospitalID and s.ManufacturerID=i.SupplyID left join G_B_Dept d on d.HospitalID=i.HospitalID and d.DeptID=i.StockDept"
        data-select="count(*) |发票张数|, sum(i.InvoiceFee) |发票金额|, sum(i.PayFee) |已付金额|, sum(i.InvoiceFee-i.PayFee) |未付金额|">
        <fieldset>
            <legend>统计条件</legend>
            <table class="Stat_Con">
                <tr>
                    <td>发票日期</td>
                    <td><select id="ddl_C_Date" runat="server"></select></td>
                    <td><asp:TextBox ID="txt_Start" runat="server" data-col="i.InvoiceDate" data-op=">=" data-label="开始日期" /></td>
                    <td>至</td>
                    <td><asp:TextBox ID="txt_Stop" runat="server" data-col="i.InvoiceDate" data-op="<=" data-label="结束日期" /></td>
                </tr>
                <tr>
                    <td>库房科室</td>
                    <td><asp:DropDownList ID="drop_StockDept" runat="server" data-col="i.StockDept" data-label="库房科室" /></td>
                    <td>发票金额不少于</td>
                    <td><asp:TextBox ID="txt_InvoiceFee" runat="server" data-col="i.InvoiceFee" data-op=">=" data-label="发票金额不少于" /></td>
                    <td>未付金额不少于</td>
                    <td><asp:TextBox ID="txt_OverFee" runat="server" data-col="cast(i.InvoiceFee-i.PayFee as decimal(18,2))" data-op=">=" data-label="未付金额不少于" /></td>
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
                <option value="d.DeptName |库房科室|">库房科室</option>
                <option value="i.InvoiceNo |发票号|">发票号</option>
            </select>
            分组 <select id="sel_Group">
                <option value="">不分组</option>
                <option value="d.DeptName |库房科室|">库房科室</option>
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
