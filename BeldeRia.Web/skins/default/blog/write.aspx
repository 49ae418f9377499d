<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<h2>撰写新日志</h2>
<form method="post" action="<%= Url.Action("post", "blog") %>">
    <% Html.RenderPartial("postform"); %>
    <p><input type="submit" value="发表" /></p>
</form>
</asp:Content>
