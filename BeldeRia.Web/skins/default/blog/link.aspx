<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage<List<lb_friendlink>>" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<h2>友情链接</h2>
<ul class="links">
<% foreach (lb_friendlink link in Model) { %>
    <li><a href="<%= Html.Encode(link.url) %>" title="<%= Html.Encode(link.intro) %>"><% if (link.isimg) { %><img src="<%= Html.Encode(link.image) %>" alt="<%= Html.Encode(link.name) %>" /><% } else { %><%= Html.Encode(link.name) %><% } %></a></li>
<% } %>
</ul>
<h3>申请链接</h3>
<form method="post" action="<%= Url.Action("linkpost", "blog") %>">
    <p><label>站点名称</label> <input type="text" name="linkname" /></p>
    <p><label>站点地址</label> <input type="text" name="linkurl" /></p>
    <p><label>图片地址</label> <input type="text" name="linkimage" /></p>
    <p><label>验证码</label> <input type="text" name="code" /> <img src="<%= Url.Action("code", "blog") %>" alt="验证码" onclick="belderiaRefreshCode(this)" /></p>
    <p><input type="submit" value="提交申请" /></p>
</form>
</asp:Content>
