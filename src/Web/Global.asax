<%@ Application Language="C#" Inherits="Stat.Global" %>
