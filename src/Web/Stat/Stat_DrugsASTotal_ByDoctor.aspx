<%@ Page Language="C#" Inherits="Web.Stat.Stat_DrugsASTotal_ByDoctor" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>医生开方药占比统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script>
        function $(id) { return document.getElementById(id); }
        // 开单科室的医生（Get_Worker_ByOrderDept）
        function doctors() {
            var d = $('ddl_OrderDoctor');
            d.options.length = 1;
            if ($('ddl_OrderDept').value == '-1') return;
            var res = Web.Stat.Stat_DrugsASTotal_ByDoctor.Get_Worker_ByOrderDept($('ddl_OrderDept').value, $('Hid_HospitalID').value);
            if (res.error) { alert(res.error.Message); return; }
            res.value.forEach(function (r) { d.options.add(new Option(r.DoctorName, r.WorkerID)); });
        }
        // 结果在下方框架中，条件以查询串交给结果页
        function run() {
            var q = { Flag: 1, HospitalID: $('Hid_HospitalID').value, InOutFlag: $('ddl_DataType').value, StartDate: $('txt_DateStart').value,
                EndDate: $('txt_DateEnd').value, DeptID: $('ddl_OrderDept').value, OrderDoctorID: $('ddl_OrderDoctor').value, CbxFlag: $('cbx_Herb').checked ? '1' : '0' };
            var s = [];
            for (var k in q) s.push(k + '=' + encodeURIComponent(q[k]));
            frames['Bottom'].location = 'Stat_DrugsASTotal_ByDoctor_Bottom.aspx?' + s.join('&');
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <fieldset>
        <legend>统计条件</legend>
        <table class="Stat_Con">
            <tr>
                <td>日期</td>
                <td><asp:TextBox ID="txt_DateStart" runat="server" /></td>
                <td>至</td>
                <td><asp:TextBox ID="txt_DateEnd" runat="server" /></td>
                <td>门诊/住院</td>
                <td><asp:DropDownList ID="ddl_DataType" runat="server"><asp:ListItem Value="false">门诊</asp:ListItem><asp:ListItem Value="true">住院</asp:ListItem></asp:DropDownList></td>
            </tr>
            <tr>
                <td>开单科室</td>
                <td><asp:DropDownList ID="ddl_OrderDept" runat="server" onchange="doctors()" /></td>
                <td>开单医生</td>
                <td><asp:DropDownList ID="ddl_OrderDoctor" runat="server"><asp:ListItem Value="-1">请选择</asp:ListItem></asp:DropDownList></td>
                <td colspan="2"><label><input type="checkbox" id="cbx_Herb" />药品费用不含草药</label></td>
            </tr>
        </table>
    </fieldset>
    <input type="button" value="统计" onclick="run()" />
    <asp:HiddenField ID="Hid_HospitalID" runat="server" />
    </form>
    <iframe name="Bottom" style="width:100%;height:600px;border:0"></iframe>
</body>
</html>
