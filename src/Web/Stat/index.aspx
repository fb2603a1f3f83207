<%@ Page Language="C#" Inherits="Stat.index" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel2" runat="server" GroupingText="收视统计">
            <a href="AudienceRating.aspx">节目收视时长</a>
            <a href="VisitCurve.aspx">收视曲线</a>
            <a href="st_PeerResources.aspx">节点资源</a>
        </asp:Panel>
        <asp:Panel ID="Panel3" runat="server" GroupingText="下载统计">
            <a href="Download.aspx">下载记录</a>
            <a href="DownloadCurve.aspx">下载曲线</a>
        </asp:Panel>
    </form>
</body>
</html>
