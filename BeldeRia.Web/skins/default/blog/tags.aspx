<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage<IList<lb_tag>>" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<h2>标签云集</h2>
<div class="tagcloud">
<% int max = Model.Count > 0 ? Model.Max(t => t.num) : 1; %>
<% foreach (lb_tag tag in Model) { %>
    <a href="<%= Url.Action("tag", "blog", new { q = tag.name }) %>" style="font-size:<%= 12 + 12 * tag.num / Math.Max(max, 1) %>px" title="<%= tag.num %>篇日志"><%= Html.Encode(tag.name) %></a>
<% } %>
</div>
<% Html.RenderPartial("pager"); %>
</asp:Content>
