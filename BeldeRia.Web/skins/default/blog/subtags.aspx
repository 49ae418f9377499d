<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage<IList<lb_tag>>" %>
<% foreach (lb_tag tag in Model) { %><a class="tag" href="<%= Url.Action("tag", "blog", new { q = tag.name }) %>" title="<%= tag.num %>"><%= Html.Encode(tag.name) %></a> <% } %>
