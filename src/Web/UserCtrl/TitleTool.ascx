<%@ Control Language="C#" Inherits="Web.UserCtrl.TitleTool" %>
