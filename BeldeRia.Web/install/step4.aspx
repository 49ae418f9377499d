<%@ Page Language="C#" MasterPageFile="~/install/install.master" CodeBehind="step4.aspx.cs" Inherits="BeldeRia.Web.install.step4" %>
<asp:Content ContentPlaceHolderID="installContent" runat="server">
    <div id="messages"></div>
    <p id="finish"></p>
    <p><asp:Button ID="step4_pre" runat="server" Text="上一步" OnClick="step4_pre_Click" CausesValidation="false" /></p>
    <script type="text/javascript">
        var queries = "<%= Queries %>".split("|");
        function runQuery(i, retry) {
            var messages = document.getElementById("messages");
            if (i >= queries.length) {
                document.getElementById("finish").innerHTML = "安装完成. <a href=\"../\">进入博客首页</a>";
                return;
            }
            var xhr = new XMLHttpRequest();
            xhr.open("GET", "step4.aspx?q=" + queries[i] + "&t=" + new Date().getTime());
            xhr.onload = function () {
                var r;
                try { r = JSON.parse(xhr.responseText); } catch (e) { r = null; }
                if (r == null && (retry || 0) < 30) {
                    // 修改web.config后程序会重新启动, 稍后重试
                    setTimeout(function () { runQuery(i, (retry || 0) + 1); }, 1000);
                    return;
                }
                if (r == null) r = { Result: false, Message: "<span class=\"checkerror\">" + queries[i] + ": 服务器返回错误.</span>" };
                messages.innerHTML += r.Message + "<br />";
                // 修改web.config后程序会重新启动: 等它开始重新启动再建数据库, 否则建库可能在旧的程序里做了一半
                if (r.Result) setTimeout(function () { runQuery(i + 1); }, queries[i] == "webconfig" ? 5000 : 0);
                else document.getElementById("finish").innerHTML = "<span class=\"checkerror\">安装失败, 请修正后重试.</span>";
            };
            xhr.send();
        }
        runQuery(0);
    </script>
</asp:Content>
