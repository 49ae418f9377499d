<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>上传文件</title></head>
<body>
<% if (ViewData["uploadmessage"] != null) { %>
    <p><%= ViewData["uploadmessage"].ToString().Replace("{$backurl}", Url.Action("upload", "blog")) %></p>
    <% if (ViewData["fileurl"] != null) { %>
    <p>文件: <a id="fileurl" href="<%= ViewData["fileurl"] %>"><%= Html.Encode(ViewData["filename"]) %></a></p>
    <script type="text/javascript">
        var content = window.parent && window.parent.document.getElementsByName("content")[0];
        if (content) content.value += "\n<a href=\"<%= ViewData["fileurl"] %>\"><%= Html.Encode(ViewData["filename"]) %></a>";
    </script>
    <% } %>
<% } else { %>
<form method="post" enctype="multipart/form-data" action="<%= Url.Action("upload", "blog") %>">
    <input type="hidden" name="upload" value="1" />
    <input type="file" name="file" /> <input type="submit" value="上传" />
</form>
<% } %>
</body>
</html>
