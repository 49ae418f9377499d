<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage<lb_blog>" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<% var authority = (BeldeRia.Core.User.Authority)ViewData["authority"]; var user = (lb_user)ViewData["loginuser"];
   var about = (Pair<lb_blog, lb_blog>)ViewData["aboutblogs"]; %>
<div class="post">
    <h2><%= Html.Encode(Model.title) %></h2>
    <p class="info">
        <a href="<%= Url.Action("view", "user", new { name = Model.postuser }) %>"><%= Html.Encode(Model.postuser) %></a>
        发表于 <%= Model.posttime.ToString("yyyy-MM-dd HH:mm") %>
        <% if (Model.Category != null) { %>| 分类: <a href="<%= Url.CategoryUrl(Model.Category) %>"><%= Html.Encode(Model.Category.name) %></a><% } %>
        | 阅读 <%= Model.hits %> | 评论 <%= Model.commentnum %>
    </p>
    <div class="content"><%= Model.content %></div>
    <p>来源: <a href="<%= Model.comeurl %>"><%= Model.come %></a></p>
    <p class="tags">标签:
        <% foreach (string tag in (Model.tags ?? string.Empty).Split(',')) { if (tag.Length > 0) { %><a href="<%= Url.Action("tag", "blog", new { q = tag }) %>"><%= Html.Encode(tag) %></a> <% } } %>
    </p>
    <p class="about">
        <% if (about != null && about.First != null && about.First.id > 0) { %>上一篇: <a class="prev" href="<%= Url.BlogUrl(about.First) %>"><%= Html.Encode(about.First.title) %></a><% } %>
        <% if (about != null && about.Second != null && about.Second.id > 0) { %>下一篇: <a class="next" href="<%= Url.BlogUrl(about.Second) %>"><%= Html.Encode(about.Second.title) %></a><% } %>
    </p>
    <p class="trackback">引用地址: <%= Request.Url.GetLeftPart(UriPartial.Authority) + Url.Action("trackback", "blog", new { id = Model.id }) %>
        | <a href="<%= Url.Action("track", "blog", new { id = Model.id }) %>">查看引用 (<%= Model.tracknum %>)</a></p>
</div>
<div class="comments">
    <h3>评论</h3>
    <% foreach (lb_comment comment in (IList<lb_comment>)ViewData["blogcomments"]) { %>
    <div class="comment">
        <p class="info"><%= Html.Encode(comment.user) %> 于 <%= comment.posttime.ToString("yyyy-MM-dd HH:mm") %>
            <% if (authority.ManageComment) { %><a href="<%= Url.Action("commentdelete", "blog", new { id = comment.id }) %>">删除</a><% } %></p>
        <div><%= comment.content %></div>
    </div>
    <% } %>
    <% Html.RenderPartial("pager"); %>
</div>
<% if (Model.islock) { %>
<p>该日志已禁止评论.</p>
<% } else { %>
<form class="commentform" method="post" action="<%= Url.Action("commentpost", "blog", new { id = Model.id }) %>">
    <p><label>用户名</label> <input type="text" name="username" value="<%= user.id > 0 ? Html.Encode(user.name) : string.Empty %>" /></p>
    <% if (user.id < 0) { %><p><label>密码</label> <input type="password" name="password" /> (已注册用户填写)</p><% } %>
    <p><label>验证码</label> <input type="text" name="code" /> <img src="<%= Url.Action("code", "blog") %>" alt="验证码" onclick="belderiaRefreshCode(this)" /></p>
    <p><textarea name="content" rows="6" cols="60"></textarea></p>
    <p>
        <% if (user.id > 0) { %><label><input type="checkbox" name="userinfo" value="true" /> 显示签名</label>
        <label><input type="checkbox" name="mailnew" value="true" /> 有新评论时通知我</label><% } %>
        <% if (authority.PostHtml) { %><label><input type="checkbox" name="html" value="true" /> 使用HTML</label><% } %>
    </p>
    <p><input type="submit" value="发表评论" /></p>
</form>
<% } %>
</asp:Content>
