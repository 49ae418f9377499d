<%@ Page Language="C#" MasterPageFile="~/install/install.master" CodeBehind="step1.aspx.cs" Inherits="BeldeRia.Web.install.step1" %>
<asp:Content ContentPlaceHolderID="installContent" runat="server">
    <div class="licence">
        <p>BeldeRia 使用协议</p>
        <p>1. 您可以在个人或商业站点上安装和使用本程序.</p>
        <p>2. 您可以修改本程序以适合您的需要, 但请保留页面底部的版权信息.</p>
        <p>3. 本程序按现状提供, 作者不对因使用本程序造成的任何损失负责.</p>
        <p>4. 安装即表示您同意以上条款. 如不同意, 请关闭本页面.</p>
    </div>
    <p><asp:Button ID="step1_submit" runat="server" Text="我同意, 下一步" OnClick="step1_submit_Click" /></p>
</asp:Content>
