<%@ Page Language="C#" Inherits="Stat.st_VisitCurve" AutoEventWireup="false" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>收视曲线</title>
</head>
<body>
    <form id="Form1" runat="server">
    <asp:Label ID="Label1" runat="server" Text="收视曲线" Font-Bold="true" />
    <asp:PlaceHolder ID="_PlaceHolderTimePicker" runat="server" />
    <input id="_btnQuery" runat="server" type="button" value="查询" onclick="showCurve()" />
    <table>
        <tr>
            <td valign="top"><asp:PlaceHolder ID="_placeHolderProgramPicker" runat="server" /></td>
            <td valign="top"><asp:Image ID="_image" runat="server" AlternateText="在线人数曲线" /></td>
        </tr>
    </table>
    </form>
    <script type="text/javascript">
        // The curve of the users online in the picked range, for all programs and for each program ticked in the trees.
        function showCurve() {
            var p = [];
            var boxes = document.querySelectorAll('.ProgramPicker input[type=checkbox]:checked');
            for (var i = 0; i < boxes.length; i++) p.push(boxes[i].value);
            document.getElementById('<%= _image.ClientID %>').src = 'Graph.aspx?g=online&' + TimePicker.query()
                + (p.length ? '&p=' + encodeURIComponent(p.join(';')) : '');
        }
        showCurve();
    </script>
</body>
</html>
