<%@ Page Language="C#" Inherits="Stat.Stat_ExamWorkload_Detail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>工作量明细</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <h3><asp:Label ID="Lb_Title" runat="server" /></h3>
    <asp:Table ID="Table_TxtCon" runat="server" CssClass="Stat_TxtCon" />
    按
    <input type="radio" name="DetailGroup" id="rb_Group0" value="0" checked="checked" onclick="document.getElementById('hid_Group').value = this.value" /><label for="rb_Group0">开单科室</label>
    <input type="radio" name="DetailGroup" id="rb_Group1" value="1" onclick="document.getElementById('hid_Group').value = this.value" /><label for="rb_Group1">开单医生</label>
    <input type="radio" name="DetailGroup" id="rb_Group2" value="2" onclick="document.getElementById('hid_Group').value = this.value" /><label for="rb_Group2">执行科室</label>
    <asp:HiddenField ID="hid_Group" runat="server" Value="0" />
    <asp:Button ID="btn_Query" runat="server" Text="查询" OnClick="btn_Query_Click" />
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" />
    <script>document.getElementById('rb_Group' + document.getElementById('hid_Group').value).checked = true;</script>
    </form>
</body>
</html>
