<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<%
    int recordcount = Convert.ToInt32(ViewData["recordcount"]);
    int pagesize = Convert.ToInt32(ViewData["pagesize"]);
    int pages = pagesize > 0 ? (recordcount + pagesize - 1) / pagesize : 1;
    int current = Convert.ToInt32(ViewContext.RouteData.Values["page"] ?? Request.QueryString["page"] ?? "1");
    if (pages > 1) {
%>
<div class="pager">共 <%= recordcount %> 条, 第 <%= current %>/<%= pages %> 页:
<% for (int i = 1; i <= pages; i++) {
       var values = new RouteValueDictionary(ViewContext.RouteData.Values);
       if (Request.QueryString["q"] != null) values["q"] = Request.QueryString["q"];
       values["page"] = i; %>
    <% if (i == current) { %><strong><%= i %></strong><% } else { %><a href="<%= Url.RouteUrl(values) %>"><%= i %></a><% } %>
<% } %>
</div>
<% } %>
