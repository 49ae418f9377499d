<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage<lb_user>" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>修改资料 - <%= Html.Encode(Model.name) %></h2>
<form method="post" action="<%= Url.Action("editpost", "user") %>">
    <p><label>原密码</label> <input type="password" name="oldpassword" /></p>
    <p><label>新密码</label> <input type="password" name="password" /> (不修改请留空)</p>
    <p><label>确认新密码</label> <input type="password" name="confirmpassword" /></p>
    <p><label>昵称</label> <input type="text" name="nickname" value="<%= Html.Encode(Model.userinfo.nickname) %>" /></p>
    <p><label>性别</label> <select name="sex">
        <option value="1"<%= Model.userinfo.sex == 1 ? " selected=\"selected\"" : "" %>>男</option>
        <option value="0"<%= Model.userinfo.sex == 0 ? " selected=\"selected\"" : "" %>>女</option>
    </select></p>
    <p><label>邮箱</label> <input type="text" name="email" value="<%= Html.Encode(Model.userinfo.mail) %>" /></p>
    <p><label>头像</label> <input type="text" name="face" value="<%= Html.Encode(Model.userinfo.face) %>" /></p>
    <p><label>签名</label><br /><textarea name="signature" rows="4" cols="60"><%= Model.userinfo.signature %></textarea></p>
    <p><input type="submit" value="保存" /></p>
</form>
</asp:Content>
