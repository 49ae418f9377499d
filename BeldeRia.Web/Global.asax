<%@ Application Inherits="BeldeRia.Web.Global" Language="C#" %>
