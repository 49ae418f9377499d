<%@ Page Language="C#" MasterPageFile="~/install/install.master" CodeBehind="step3.aspx.cs" Inherits="BeldeRia.Web.install.step3" %>
<asp:Content ContentPlaceHolderID="installContent" runat="server">
    <div class="field"><label>安装方式</label>
        <asp:DropDownList ID="setup_mode" runat="server">
            <asp:ListItem Value="1" Text="全新安装" Selected="True" />
            <asp:ListItem Value="2" Text="升级已有数据库" />
        </asp:DropDownList>
    </div>
    <div id="mode_new">
        <div class="field"><label>数据库路径</label>
            <asp:TextBox ID="setup_new_datapath" runat="server" Text="~/App_Data/blog.db3" />
            <asp:RequiredFieldValidator ID="setup_new_datapath_check" runat="server" ControlToValidate="setup_new_datapath" ErrorMessage="请填写数据库路径" />
        </div>
        <div class="field"><label>管理员帐号</label>
            <asp:TextBox ID="setup_new_username" runat="server" Text="admin" />
            <asp:RequiredFieldValidator ID="setup_new_username_required" runat="server" ControlToValidate="setup_new_username" ErrorMessage="请填写管理员帐号" />
        </div>
        <div class="field"><label>管理员邮箱</label>
            <asp:TextBox ID="setup_new_mail" runat="server" />
            <asp:RegularExpressionValidator ID="setup_new_mail_required" runat="server" ControlToValidate="setup_new_mail" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="邮箱格式错误" />
        </div>
        <div class="field"><label>管理员密码</label>
            <asp:TextBox ID="setup_new_password" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="setup_new_password_required" runat="server" ControlToValidate="setup_new_password" ErrorMessage="请填写管理员密码" />
        </div>
    </div>
    <div id="mode_update" style="display:none">
        <div class="field"><label>已有数据库路径</label>
            <asp:TextBox ID="setup_update_datapath" runat="server" Text="~/App_Data/blog.db3" />
            <asp:RequiredFieldValidator ID="setup_update_datapath_check" runat="server" ControlToValidate="setup_update_datapath" ErrorMessage="请填写数据库路径" Enabled="false" />
        </div>
        <div class="field"><label>恢复默认主题</label><asp:CheckBox ID="setup_update_skin" runat="server" /></div>
    </div>
    <div class="field"><label>URL后缀</label>
        <asp:DropDownList ID="rotute_selectext" runat="server">
            <asp:ListItem Value="" Text="无后缀" />
            <asp:ListItem Value=".aspx" Text=".aspx" />
            <asp:ListItem Value=".html" Text=".html" />
            <asp:ListItem Value=".htm" Text=".htm" />
            <asp:ListItem Value=".ashx" Text=".ashx" />
        </asp:DropDownList>
        <span id="extendcheck"></span>
    </div>
    <div class="field"><label>开启短路由</label><asp:CheckBox ID="route_enableshort" runat="server" /></div>
    <div class="field"><label>用户密钥</label>
        <asp:TextBox ID="setup_passwordkey" runat="server" MaxLength="8" />
        <asp:RequiredFieldValidator ID="setup_passwordkey_check" runat="server" ControlToValidate="setup_passwordkey" ErrorMessage="请填写用户密钥" />
    </div>
    <div class="field"><label>管理密钥</label>
        <asp:TextBox ID="setup_adminpasswordkey" runat="server" MaxLength="8" />
        <asp:RequiredFieldValidator ID="setup_adminpasswordkey_check" runat="server" ControlToValidate="setup_adminpasswordkey" ErrorMessage="请填写管理密钥" />
        <asp:CompareValidator ID="setup_passwordkey_checksame" runat="server" ControlToValidate="setup_adminpasswordkey" ControlToCompare="setup_passwordkey" Operator="NotEqual" ErrorMessage="管理密钥不能与用户密钥相同" />
    </div>
    <div class="field"><label>Cookie前缀</label>
        <asp:TextBox ID="setup_prefixkey" runat="server" Text="belderia" />
        <asp:RequiredFieldValidator ID="setup_prefixkey_check" runat="server" ControlToValidate="setup_prefixkey" ErrorMessage="请填写Cookie前缀" />
    </div>
    <p>
        <asp:Button ID="step3_pre" runat="server" Text="上一步" OnClick="step3_pre_Click" CausesValidation="false" />
        <asp:Button ID="step3_next" runat="server" Text="下一步" OnClick="step3_next_Click" />
    </p>
    <script type="text/javascript">
        function changeinstallmode() {
            var isnew = document.getElementById("<%= setup_mode.ClientID %>").value == "1";
            document.getElementById("mode_new").style.display = isnew ? "" : "none";
            document.getElementById("mode_update").style.display = isnew ? "none" : "";
            if (typeof (ValidatorEnable) == "function") {
                ValidatorEnable(document.getElementById("<%= setup_new_datapath_check.ClientID %>"), isnew);
                ValidatorEnable(document.getElementById("<%= setup_new_username_required.ClientID %>"), isnew);
                ValidatorEnable(document.getElementById("<%= setup_new_mail_required.ClientID %>"), isnew);
                ValidatorEnable(document.getElementById("<%= setup_new_password_required.ClientID %>"), isnew);
                ValidatorEnable(document.getElementById("<%= setup_update_datapath_check.ClientID %>"), !isnew);
            }
        }
        function changerouteextend() {
            var ext = document.getElementById("<%= rotute_selectext.ClientID %>").value;
            var span = document.getElementById("extendcheck");
            var xhr = new XMLHttpRequest();
            xhr.open("GET", "check" + ext);
            xhr.onload = function () {
                var ok = xhr.status == 200 && xhr.responseText.indexOf("true") >= 0;
                span.innerHTML = ok ? "服务器支持该后缀." : "<span class=\"checkerror\">服务器未将该后缀交给程序处理, 请选择其它后缀.</span>";
            };
            xhr.onerror = function () { span.innerHTML = "<span class=\"checkerror\">无法检查该后缀.</span>"; };
            xhr.send();
        }
    </script>
</asp:Content>
