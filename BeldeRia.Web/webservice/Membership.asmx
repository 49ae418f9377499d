<%@ WebService Language="C#" Class="BeldeRia.WebService.Membership" %>
