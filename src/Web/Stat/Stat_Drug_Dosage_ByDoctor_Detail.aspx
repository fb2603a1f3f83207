<%@ Page Language="C#" Inherits="Stat.Stat_Drug_Dosage_ByDoctor_Detail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>药品用量明细</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script>
        // 统计的日期类型、起止日期与药房随链接而来（DateType、StartDate、StopDate、StockDept）；首次打开即查询
        window.addEventListener('load', function () {
            var q = {};
            location.search.substring(1).split('&').forEach(function (p) { var kv = p.split('='); q[kv[0]] = decodeURIComponent((kv[1] || '').replace(/\+/g, ' ')); });
            [['Hidden_DateType', 'DateType'], ['Hidden_startDate', 'StartDate'], ['Hidden_stopDate', 'StopDate'], ['Hidden_stockDept', 'StockDept']].forEach(function (f) {
                var h = document.getElementById(f[0]);
                if (!h.value) h.value = q[f[1]] || '';
            });
            if (document.getElementById('Hidden_Num').value == '1') document.getElementById('Btn_Search').click();
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="Hidden_DrugCode" runat="server" />
    <asp:HiddenField ID="Hidden_DrugSpec" runat="server" />
    <asp:HiddenField ID="Hidden_Flag" runat="server" />
    <asp:HiddenField ID="Hidden_OrderDoctor" runat="server" />
    <asp:HiddenField ID="Hidden_DateType" runat="server" />
    <asp:HiddenField ID="Hidden_startDate" runat="server" />
    <asp:HiddenField ID="Hidden_stopDate" runat="server" />
    <asp:HiddenField ID="Hidden_stockDept" runat="server" />
    <asp:HiddenField ID="Hidden_Num" runat="server" />
    <asp:Button ID="Btn_Search" runat="server" Text="查询" OnClick="Btn_Search_Click" />
    <asp:GridView ID="sgv1" runat="server" CssClass="Stat_Grid" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField DataField="DoctorName" HeaderText="开单医生" />
            <asp:BoundField DataField="Amount" HeaderText="发药数量" />
            <asp:BoundField DataField="ReAmount" HeaderText="退药数量" />
            <asp:BoundField DataField="Amount2" HeaderText="实际用量" />
        </Columns>
    </asp:GridView>
    </form>
</body>
</html>
