<%@ WebHandler Language="C#" Class="Web.Stat.Stat_Drug_Handler" %>
