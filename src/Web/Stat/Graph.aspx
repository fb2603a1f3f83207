<%@ Page Language="C#" Inherits="Stat.Graph" %>
<form id="Form1" runat="server"><zgw:ZedGraphWeb ID="_zedGraphWeb" runat="server" Width="720" Height="420" /></form>
