<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage<IList<lb_blog>>" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<% var authority = (BeldeRia.Core.User.Authority)ViewData["authority"]; var user = (lb_user)ViewData["loginuser"]; %>
<% foreach (lb_blog blog in Model) { %>
<div class="post">
    <h2><% if (blog.istop) { %>[置顶] <% } %><a href="<%= Url.BlogUrl(blog) %>"><%= Html.Encode(blog.title) %></a></h2>
    <p class="info">
        <a href="<%= Url.Action("view", "user", new { name = blog.postuser }) %>"><%= Html.Encode(blog.postuser) %></a>
        发表于 <%= blog.posttime.ToString("yyyy-MM-dd HH:mm") %>
        <% if (blog.Category != null) { %>| 分类: <a href="<%= Url.CategoryUrl(blog.Category) %>"><%= Html.Encode(blog.Category.name) %></a><% } %>
        | 阅读 <%= blog.hits %> | 评论 <%= blog.commentnum %> | 引用 <%= blog.tracknum %>
    </p>
    <div class="intro"><%= blog.intro %></div>
    <p class="tags">标签:
        <% foreach (string tag in (blog.tags ?? string.Empty).Split(',')) { if (tag.Length > 0) { %><a href="<%= Url.Action("tag", "blog", new { q = tag }) %>"><%= Html.Encode(tag) %></a> <% } } %>
    </p>
    <p class="actions">
        <a href="<%= Url.BlogUrl(blog) %>">阅读全文</a>
        <% if (authority.Edit && (authority.Super || blog.postuser == user.name)) { %> | <a href="<%= Url.Action("edit", "blog", new { id = blog.id }) %>">编辑</a><% } %>
        <% if (authority.Delete && (authority.Super || blog.postuser == user.name)) { %> | <a href="<%= Url.Action("delete", "blog", new { id = blog.id }) %>" onclick="return confirm('确定删除该日志?');">删除</a><% } %>
    </p>
</div>
<% } %>
<% Html.RenderPartial("pager"); %>
</asp:Content>
