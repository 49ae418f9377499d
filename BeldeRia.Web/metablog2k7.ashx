<%@ WebHandler Language="C#" Class="BeldeRia.Core.WebService.MetaBlog.MetaBlogApiOffice2k7" %>
