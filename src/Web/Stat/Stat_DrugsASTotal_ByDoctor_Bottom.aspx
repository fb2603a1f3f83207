<%@ Page Language="C#" Inherits="Web.Stat.Stat_DrugsASTotal_ByDoctor_Bottom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>医生开方药占比统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <style>.lableOver { cursor: pointer; text-decoration: underline; }</style>
    <script>
        // 点表头按该列排序（再点反向），列名与 DrugAsTotalByDoctor 的结果列相同
        function SortField(i) {
            var names = ['开单科室', '开单医生', '药品费用', '全部费用', '比例(%)', '西药', '中成药', '草药'];
            document.getElementById('Hid_SortFlag').value = '[' + names[i] + ']';
            document.getElementById('Submit_SortFlag').click();
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:UCProgress ID="UCProgress1" runat="server" />
    <yyc:SmartGridView ID="grv" runat="server" CssClass="Stat_Grid" AllowPaging="true" PageSize="50" OnPageIndexChanging="grv_PageIndexChanging" OnRowCreated="grv_RowCreated" />
    <asp:HiddenField ID="Hid_SortFlag" runat="server" />
    <asp:HiddenField ID="Hid_GroupFlag" runat="server" />
    <asp:Button ID="Submit_SortFlag" runat="server" OnClick="Submit_SortFlag_Click" style="display:none" />
    </form>
</body>
</html>
