<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage<IList<lb_comment>>" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<h2>最新评论</h2>
<% foreach (lb_comment comment in Model) { %>
<div class="comment">
    <p class="info"><%= Html.Encode(comment.user) %> 于 <%= comment.posttime.ToString("yyyy-MM-dd HH:mm") %> 评论
        <a href="<%= Url.Action("view", "blog", new { id = comment.blogid }) %>">查看日志</a></p>
    <div><%= comment.content %></div>
</div>
<% } %>
<% Html.RenderPartial("pager"); %>
</asp:Content>
