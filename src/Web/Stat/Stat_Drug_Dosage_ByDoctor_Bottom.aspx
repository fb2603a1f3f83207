<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Dosage_ByDoctor_Bottom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>药品用量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <style>.Hidden { display: none; }</style>
    <script>
        // 药品名称链到该药各医生的用量（Stat_Drug_Dosage_ByDoctor_Detail.aspx），带上本次统计的日期与药房
        window.addEventListener('load', function () {
            var grid = document.getElementById('sgv1');
            if (!grid) return;
            Array.prototype.slice.call(grid.rows).forEach(function (row) {
                if (row.cells.length < 4 || row.cells[0].tagName != 'TD') return;
                var a = document.createElement('a');
                a.href = 'Stat_Drug_Dosage_ByDoctor_Detail.aspx?Flag=<%= Flag %>&DrugCode=' + encodeURIComponent(row.cells[0].textContent)
                    + '&DrugSpec=' + encodeURIComponent(row.cells[1].textContent) + '&OrderDoctor='
                    + '&DateType=<%= dateType %>&StartDate=<%= Server.UrlEncode(startDate) %>&StopDate=<%= Server.UrlEncode(stopDate) %>&StockDept=<%= Server.UrlEncode(stockDept) %>';
                a.target = '_blank';
                a.textContent = row.cells[3].textContent;
                row.cells[3].textContent = '';
                row.cells[3].appendChild(a);
            });
        });
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowCreated="sgv1_RowCreated" />
    </form>
</body>
</html>
