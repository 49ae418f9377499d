<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl<lb_blog>" %>
<% lb_blog blog = Model ?? new lb_blog(); %>
<p><label>标题</label> <input type="text" name="title" size="60" value="<%= Html.Encode(blog.title) %>" /></p>
<p><label>分类</label> <select name="category">
    <% foreach (lb_category category in (IList<lb_category>)ViewData["postcategories"]) { %>
    <option value="<%= category.id %>"<%= category.id == blog.categoryid ? " selected=\"selected\"" : "" %>><%= Html.Encode(category.name) %></option>
    <% } %></select></p>
<p><label>别名</label> <input type="text" name="url" value="<%= Html.Encode(blog.url) %>" onchange="belderiaCheckUrl(this, '<%= Url.Action("blogurlisexist", "blog") %>', '<%= Html.Encode(blog.url) %>')" /> (字母, 数字, -和_) <span id="urlcheck"></span></p>
<p><label>简介</label><br /><textarea name="intro" rows="4" cols="80"><%= Html.Encode(blog.intro) %></textarea></p>
<p><label>正文</label><br /><textarea name="content" rows="16" cols="80"><%= Html.Encode(blog.content) %></textarea></p>
<p><label>标签</label> <input type="text" name="tags" value="<%= Html.Encode(blog.tags) %>" /> (以,分隔)</p>
<p><label>关键字</label> <input type="text" name="keywords" value="<%= Html.Encode(blog.keywords) %>" /></p>
<p><label>描述</label> <input type="text" name="description" size="60" value="<%= Html.Encode(blog.description) %>" /></p>
<p><label>来源</label> <input type="text" name="come" value="<%= Html.Encode(blog.come ?? "原创") %>" />
   <label>来源地址</label> <input type="text" name="comeurl" value="<%= Html.Encode(blog.comeurl ?? Request.Url.GetLeftPart(UriPartial.Authority)) %>" /></p>
<p><label><input type="checkbox" name="istop" value="true"<%= blog.istop ? " checked=\"checked\"" : "" %> /> 置顶</label>
   <label><input type="checkbox" name="islock" value="true"<%= blog.islock ? " checked=\"checked\"" : "" %> /> 禁止评论</label>
   <label><input type="checkbox" name="istemp" value="true"<%= Model != null && !blog.isshow ? " checked=\"checked\"" : "" %> /> 保存为草稿</label></p>
<iframe src="<%= Url.Action("upload", "blog") %>" width="600" height="80" frameborder="0"></iframe>
