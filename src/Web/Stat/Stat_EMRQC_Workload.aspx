<%@ Page Language="C#" Inherits="Stat.Stat_EMRQC_Workload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>病历质控工作量统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script>
        // 结果页取查询串：QcType、StartDate、EndDate、HospitalID
        function run() {
            function v(id) { return encodeURIComponent(document.getElementById(id).value); }
            document.getElementById('UCProgress').style.display = '';
            location.href = 'Stat_EMRQC_Workload_Show.aspx?QcType=' + v('QcType') + '&StartDate=' + v('Txt_StartDate')
                + '&EndDate=' + v('Txt_StopDate') + '&HospitalID=<%= HttpUtility.JavaScriptStringEncode(strHospitalID) %>';
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <uc:UCProgress ID="UCProgress1" runat="server" />
    <table class="Stat_Con">
        <tr>
            <td>质控类型</td>
            <td><select id="QcType"><option value="1">环节质控</option><option value="2">科室质控</option><option value="3">终末质控</option><option value="">全部</option></select></td>
            <td>检查日期</td>
            <td><asp:TextBox ID="Txt_StartDate" runat="server" /> 至 <asp:TextBox ID="Txt_StopDate" runat="server" /></td>
        </tr>
    </table>
    <input type="button" value="统计" onclick="run()" />
    </form>
</body>
</html>
