<%@ Page Language="C#" Inherits="Web.Stat.chart_getchartImage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>统计图表</title>
    <link href="css/Stat.css" rel="stylesheet" />
</head>
<body>
    <form id="form1" runat="server">
    <uc:TitleTool ID="TitleTool1" runat="server" />
    <table class="Stat_Con">
        <tr>
            <td>图表标题</td><td><asp:TextBox ID="txt_chartTitle" runat="server" /></td>
            <td>图表类型</td>
            <td><asp:DropDownList ID="drop_Chart" runat="server">
                <asp:ListItem Value="Combo">柱状图</asp:ListItem>
                <asp:ListItem Value="ComboHorizontal">条形图</asp:ListItem>
                <asp:ListItem Value="Line">折线图</asp:ListItem>
                <asp:ListItem Value="Pie">饼图</asp:ListItem>
            </asp:DropDownList></td>
            <td>图例</td><td><asp:DropDownList ID="drop_Element" runat="server" /></td>
        </tr>
        <tr>
            <td>宽</td><td><asp:TextBox ID="txt_Width" runat="server" Text="800" /></td>
            <td>高</td><td><asp:TextBox ID="txt_Height" runat="server" Text="400" /></td>
            <td>图片名称</td><td><asp:TextBox ID="txt_chartImageName" runat="server" Text="chart" /></td>
        </tr>
        <tr>
            <td>X 轴标题</td><td><asp:TextBox ID="txt_xTitle" runat="server" /></td>
            <td>Y 轴标题</td><td><asp:TextBox ID="txt_yTitle" runat="server" /></td>
        </tr>
        <tr>
            <td>统计数据</td><td><asp:RadioButtonList ID="ck_Groups" runat="server" RepeatDirection="Horizontal" /></td>
            <td><asp:Label ID="lb_Item" runat="server" /></td>
            <td colspan="3"><asp:CheckBoxList ID="ck_Items" runat="server" RepeatDirection="Horizontal" /></td>
        </tr>
    </table>
    <asp:LinkButton ID="lb_Chart" runat="server" Text="生成图表" OnClick="lb_Chart_Click" />
    <asp:HiddenField ID="h_groupName" runat="server" />
    <asp:HiddenField ID="h_ItemName" runat="server" />
    <asp:HiddenField ID="h_groupVlaue" runat="server" />
    <asp:HiddenField ID="h_ItemValue" runat="server" />
    <asp:HiddenField ID="h_ColumnSize" runat="server" />
    <asp:HiddenField ID="h_RowSize" runat="server" />
    <asp:HiddenField ID="h_Group" runat="server" />
    <asp:HiddenField ID="h_Item" runat="server" />
    </form>
</body>
</html>
