<%@ WebHandler Language="C#" Class="Web.Stat.Stat_OBill_Fee1" %>
