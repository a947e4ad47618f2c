<%@ Page Language="C#" AutoEventWireup="false" CodeFile="UpdateProfile.aspx.cs" Inherits="UpdateUser" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <table>
        <tr><td>Login name:</td><td><asp:Label ID="_lblLoginName" runat="server" /></td></tr>
        <tr><td>User name:</td><td><asp:TextBox ID="_txtUserName" runat="server" Columns="40" />
            <asp:RequiredFieldValidator ID="_reqUserName" runat="server" ControlToValidate="_txtUserName" Text="*" ErrorMessage="Enter a user name." /></td></tr>
        <tr><td>Description:</td><td><asp:TextBox ID="_txtDesciption" runat="server" Columns="40" /></td></tr>
        <tr><td>Email:</td><td><asp:TextBox ID="_txtEmail" runat="server" Columns="40" />
            <asp:RegularExpressionValidator ID="_regEmail" runat="server" ControlToValidate="_txtEmail" ValidationExpression="[^@\s]+@[^@\s]+" Text="*" ErrorMessage="Enter a valid email address." /></td></tr>
        <tr><td>Telephone:</td><td><asp:TextBox ID="_txtTelephone" runat="server" Columns="40" /></td></tr>
    </table>
    <p><asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnCencel" runat="server" Text="Cancel" CausesValidation="false" OnClick="_btnCencel_Click" /></p>
</asp:Content>
