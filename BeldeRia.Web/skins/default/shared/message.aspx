<%@ Page Language="C#" MasterPageFile="~/skins/default/shared/common.master" Inherits="System.Web.Mvc.ViewPage<MessageEntity>" %>
<asp:Content ContentPlaceHolderID="main" runat="server">
<%
    string jump = Model.JumpUrl, href = null;
    if (Model.JumpRoute != null) {
        RouteValueDictionary route = Model.JumpRoute;
        if (!route.ContainsKey("controller")) {
            // 简写 { blog = "view", id = 5 }: 第一个非参数的键是controller, 其值是action
            string[] names = { "id", "page", "category", "q", "url", "name" };
            route = new RouteValueDictionary();
            foreach (var item in Model.JumpRoute) {
                if (!route.ContainsKey("controller") && !names.Contains(item.Key)) { route["controller"] = item.Key; route["action"] = item.Value; }
                else route[item.Key] = item.Value;
            }
        }
        href = Url.RouteUrl(route);
        jump = string.Format("<a href=\"{0}\">{1}</a>", href, Model.JumpUrl);
    }
%>
<div class="message icon<%= (int)Model.Icon %>">
    <h2><%= Html.Encode(Model.Title) %></h2>
    <div class="text"><%= Model.Content %></div>
    <p class="jump"><%= jump %></p>
    <% if (Model.IsAuto && href != null) { %><meta http-equiv="refresh" content="3;url=<%= href %>" /><% } %>
</div>
</asp:Content>
