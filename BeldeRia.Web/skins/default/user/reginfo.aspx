<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>注册协议</h2>
<div class="agreement">
    <p>1. 请遵守国家法律法规, 不得发表违法内容.</p>
    <p>2. 请勿发表广告及与本站无关的内容, 管理员有权删除.</p>
    <p>3. 请妥善保管您的帐号和密码.</p>
</div>
<p><a href="<%= Url.Action("reg", "user", new { step = 2 }) %>">我同意, 继续注册</a></p>
</asp:Content>
