<%@ WebHandler Language="C#" Class="BeldeRia.Core.WebService.MetaBlog.MetaBlogApi" %>
