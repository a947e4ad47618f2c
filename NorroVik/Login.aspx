<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Login.aspx.cs" Inherits="LoginPage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Web Bug Tracker - Login</title>
    <link href="~/css/NorroVik.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <table class="Login">
            <tr><td colspan="2"><asp:Label ID="LoginTitle" runat="server" CssClass="SubTitle" Text="Login" /></td></tr>
            <tr><td colspan="2"><asp:Label ID="ErrorMsg" runat="server" ForeColor="Red" Text="Login failed: wrong user name or password." /></td></tr>
            <tr>
                <td>User name:</td>
                <td><asp:TextBox ID="txtUserName" runat="server" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtUserName" ErrorMessage="Enter your user name." Text="*" /></td>
            </tr>
            <tr><td>Password:</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="checkCookie" runat="server" Text="Remember me on this computer" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
