<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>注册新用户</h2>
<form method="post" action="<%= Url.Action("regpost", "user") %>">
    <p><label>用户名</label> <input type="text" name="username" /></p>
    <p><label>密码</label> <input type="password" name="password" /></p>
    <p><label>确认密码</label> <input type="password" name="password2" /></p>
    <p><label>邮箱</label> <input type="text" name="mail" /></p>
    <p><label>昵称</label> <input type="text" name="nickname" /></p>
    <p><label>性别</label> <select name="sex"><option value="1">男</option><option value="0">女</option></select></p>
    <p><label>验证码</label> <input type="text" name="code" /> <img src="<%= Url.Action("code", "blog") %>" alt="验证码" onclick="belderiaRefreshCode(this)" /></p>
    <p><input type="submit" value="注册" /></p>
</form>
</asp:Content>
