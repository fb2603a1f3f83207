<%@ Page Language="C#" Inherits="Stat.st_DownloadCurve" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>下载曲线</title>
</head>
<body>
    <form id="Form1" runat="server">
    <asp:Label ID="Label1" runat="server" Text="下载曲线" Font-Bold="true" />
    <asp:PlaceHolder ID="_ddlDate" runat="server" />
    <input id="_btnQuery" runat="server" type="button" value="查询" onclick="showCurve()" />
    <div><asp:Image ID="_image" runat="server" AlternateText="下载次数曲线" /></div>
    </form>
    <script type="text/javascript">
        // The curve page draws only the providers Graph.aspx knows (g=online so far); g=download is not among them.
        function showCurve() {
            document.getElementById('<%= _image.ClientID %>').src = 'Graph.aspx?g=download&' + TimePicker.query();
        }
        showCurve();
    </script>
</body>
</html>
