<%@ Page Language="C#" Inherits="Web.Stat.Stat_asylumPatient_Bottom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>住院病人统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <yyc:SmartGridView ID="sgv1" runat="server" CssClass="Stat_Grid" OnRowDataBound="sgv1_RowDataBound" />
    <asp:HiddenField ID="Hidden_Flag" runat="server" />
    <asp:HiddenField ID="Hidden_Date" runat="server" />
    <asp:HiddenField ID="Hidden_Type" runat="server" />
    <asp:HiddenField ID="Hidden_StartDate" runat="server" />
    <asp:HiddenField ID="Hidden_StopDate" runat="server" />
    </form>
    <script>
        // 点名称打开该科室（或申请医生）的病人明细；代码在同行隐藏的第二格
        var grid = document.getElementById('sgv1');
        if (grid) grid.onclick = function (e) {
            if (e.target.id != 'Link_asylumPatient') return;
            function v(id) { return encodeURIComponent(document.getElementById(id).value); }
            var key = encodeURIComponent(e.target.parentNode.parentNode.cells[1].textContent.trim());
            var date = document.getElementById('Hidden_Date').value;
            var by = document.getElementById('Hidden_Flag').value == '1' ? 'VisitDoctor' : date == 'DischargeDate' ? 'DischargeDept' : 'AdmissionDept';
            window.open('Pat_asylumPatient_Show.aspx?Date=' + v('Hidden_Date') + '&StartDate=' + v('Hidden_StartDate') + '&StopDate=' + v('Hidden_StopDate')
                + '&Type=' + v('Hidden_Type') + '&' + by + '=' + key);
            return false;
        };
    </script>
</body>
</html>
