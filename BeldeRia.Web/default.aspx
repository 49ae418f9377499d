<%@ Page Language="C#"%>
<%Response.Redirect("~/install/step1.aspx"); %>
