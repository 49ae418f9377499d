<%@ Page Language="C#" MasterPageFile="~/install/install.master" CodeBehind="step2.aspx.cs" Inherits="BeldeRia.Web.install.step2" %>
<asp:Content ContentPlaceHolderID="installContent" runat="server">
    <div id="checks"></div>
    <p id="checkresult"></p>
    <p>
        <asp:Button ID="step2_pre" runat="server" Text="上一步" OnClick="step2_pre_Click" CausesValidation="false" />
        <asp:Button ID="step2_next" runat="server" Text="下一步" OnClick="step2_next_Click" />
    </p>
    <script type="text/javascript">
        var paths = ["~/", "~/App_Data", "~/config/route.config", "~/web.config", "~/default.aspx", "~/install"];
        var allOk = true;
        function checkPath(i) {
            if (i >= paths.length) {
                document.getElementById("checkresult").innerHTML = allOk ? "检查通过." : "<span class=\"checkerror\">部分路径不可写, 请设置权限后刷新本页.</span>";
                document.getElementById("<%= step2_next.ClientID %>").disabled = !allOk;
                return;
            }
            var xhr = new XMLHttpRequest();
            xhr.open("GET", "step2.aspx?q=ajax&path=" + encodeURIComponent(paths[i]));
            xhr.onload = function () {
                var r = JSON.parse(xhr.responseText);
                allOk = allOk && r.Result;
                document.getElementById("checks").innerHTML += r.Message;
                checkPath(i + 1);
            };
            xhr.send();
        }
        checkPath(0);
    </script>
</asp:Content>
