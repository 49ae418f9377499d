<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/blog.master" Inherits="System.Web.Mvc.ViewPage<lb_blog>" %>
<asp:Content ContentPlaceHolderID="content" runat="server">
<h2>编辑日志</h2>
<form method="post" action="<%= Url.Action("editpost", "blog", new { id = Model.id }) %>">
    <% Html.RenderPartial("postform", Model); %>
    <p><input type="submit" value="保存" /></p>
</form>
</asp:Content>
