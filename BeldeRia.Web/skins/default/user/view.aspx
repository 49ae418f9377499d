<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage<lb_user>" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<h2>用户资料 - <%= Html.Encode(Model.name) %></h2>
<dl class="profile">
    <dt>昵称</dt><dd><%= Html.Encode(Model.userinfo.nickname) %></dd>
    <dt>用户组</dt><dd><%= Model.usertype != null ? Html.Encode(Model.usertype.name) : string.Empty %></dd>
    <dt>性别</dt><dd><%= Model.userinfo.sex == 1 ? "男" : "女" %></dd>
    <dt>日志数</dt><dd><%= Model.postnum %></dd>
    <dt>注册时间</dt><dd><%= Model.userinfo.regtime.ToString("yyyy-MM-dd") %></dd>
    <dt>最后登录</dt><dd><%= Model.userinfo.lastlogintime.ToString("yyyy-MM-dd HH:mm") %></dd>
    <dt>签名</dt><dd><%= Model.userinfo.signature %></dd>
</dl>
</asp:Content>
