<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>用户登录</h2>
<form method="post" action="<%= Url.Action("checklogin", "user") %>">
    <p><label>用户名</label> <input type="text" name="username" /></p>
    <p><label>密码</label> <input type="password" name="password" /></p>
    <p><label>验证码</label> <input type="text" name="code" /> <img src="<%= Url.Action("code", "blog") %>" alt="验证码" onclick="belderiaRefreshCode(this)" /></p>
    <p><label>保存登录</label> <select name="savetime">
        <option value="0">不保存</option><option value="1">一天</option><option value="2">一月</option><option value="3">一年</option>
    </select></p>
    <p><input type="submit" value="登录" /> <a href="<%= Url.Action("reg", "user") %>">注册新用户</a></p>
</form>
</asp:Content>
