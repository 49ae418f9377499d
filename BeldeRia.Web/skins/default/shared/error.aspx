<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage<HandleErrorInfo>" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<div class="message icon2">
    <h2>系统错误</h2>
    <div class="text">对不起, 处理您的请求时出现错误: <%= Html.Encode(Model.Exception.Message) %></div>
    <p class="jump"><a href="javascript:history.back();">返回</a></p>
</div>
</asp:Content>
