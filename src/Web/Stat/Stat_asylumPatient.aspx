<%@ Page Language="C#" Inherits="Web.Stat.Stat_asylumPatient" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>住院病人统计</title>
    <link href="css/Stat.css" rel="stylesheet" />
    <script>
        function run() {
            function checked(ids) { for (var i = 0; i < ids.length; i++) if (document.getElementById(ids[i]).checked) return ids[i].replace('rbn_', ''); }
            document.getElementById('Bottom').src = 'Stat_asylumPatient_Bottom.aspx?Date=' + checked(['rbn_AdmissionDate', 'DischargeDate'])
                + '&StartDate=' + encodeURIComponent(document.getElementById('Txt_StartDate').value)
                + '&StopDate=' + encodeURIComponent(document.getElementById('Txt_EndDate').value)
                + '&Type=' + checked(['rbn_FeeType', 'rbn_AdmissionType', 'rbn_AdmissionAim', 'rbn_DischargeMethod'])
                + '&Flag=' + encodeURIComponent(document.getElementById('Hidden_Flag').value);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <fieldset>
        <legend>统计条件</legend>
        <asp:RadioButton ID="rbn_AdmissionDate" runat="server" GroupName="Date" Text="入院日期" Checked="true" />
        <asp:RadioButton ID="DischargeDate" runat="server" GroupName="Date" Text="出院日期" />
        开始 <asp:TextBox ID="Txt_StartDate" runat="server" />
        结束 <asp:TextBox ID="Txt_EndDate" runat="server" />
        <br />
        分类
        <asp:RadioButton ID="rbn_FeeType" runat="server" GroupName="Type" Text="费别" Checked="true" />
        <asp:RadioButton ID="rbn_AdmissionType" runat="server" GroupName="Type" Text="入院途径" />
        <asp:RadioButton ID="rbn_AdmissionAim" runat="server" GroupName="Type" Text="入院目的" />
        <asp:RadioButton ID="rbn_DischargeMethod" runat="server" GroupName="Type" Text="出院方式" />
        <input type="button" value="统计" onclick="run()" />
    </fieldset>
    <asp:HiddenField ID="Hidden_Flag" runat="server" />
    <iframe id="Bottom" name="Bottom" style="width:100%;height:480px;border:0"></iframe>
    </form>
</body>
</html>
