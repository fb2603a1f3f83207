<%@ Page Language="C#" Inherits="Web.Stat.Stat_Drug_Export_Show" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>药品出库统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <script>
        // 导出：标题与表头（hid_Header 以逗号开头）、结果的 SQL、站点目录交给 SaveToExcel，打开写成的文件
        function toExcel() {
            function v(id) { return document.getElementById(id).value; }
            var res = Web.Stat.Stat_Drug_Export_Show.SaveToExcel(document.getElementById('Lb_Title').textContent + v('hid_Header'), v('hid_Sql'), v('hid_Url'));
            if (res.error) { alert(res.error.Message); return; }
            window.open(res.value);
        }
    </script>
    <input type="button" value="导出" onclick="toExcel()" />
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowDataBound="sgv1_RowDataBound" OnSorting="sgv1_Sorting" />
    <asp:HiddenField ID="Hidden_Form_HospitalID" runat="server" />
    <asp:HiddenField ID="Hidden_Form_Con" runat="server" />
    <asp:HiddenField ID="Hidden_Form_SItem" runat="server" />
    <asp:HiddenField ID="Hidden_Form_Group" runat="server" />
    <asp:HiddenField ID="Hidden_Form_StrCondition" runat="server" />
    <asp:HiddenField ID="Hidden_Form_Stitle" runat="server" />
    <asp:HiddenField ID="Hidden_SortFlag" runat="server" />
    <asp:HiddenField ID="Hidden_Count" runat="server" Value="0" />
    <asp:HiddenField ID="hid_Sql" runat="server" />
    <asp:HiddenField ID="hid_Url" runat="server" />
    <asp:HiddenField ID="hid_Header" runat="server" />
    </form>
</body>
</html>
