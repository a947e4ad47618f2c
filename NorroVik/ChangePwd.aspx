<%@ Page Language="C#" AutoEventWireup="true" CodeFile="ChangePwd.aspx.cs" Inherits="UpdatePwd" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <table>
        <tr><td>Old password:</td><td><asp:TextBox ID="CurrentPassword" runat="server" TextMode="Password" /></td></tr>
        <tr><td>New password:</td><td><asp:TextBox ID="NewPassword" runat="server" TextMode="Password" /></td></tr>
        <tr><td>Confirm new password:</td><td><asp:TextBox ID="ConfirmNewPassword" runat="server" TextMode="Password" />
            <asp:CompareValidator ID="_cmpPassword" runat="server" ControlToValidate="ConfirmNewPassword" ControlToCompare="NewPassword" Text="*" ErrorMessage="The passwords differ." /></td></tr>
    </table>
    <p><asp:Literal ID="FailureText" runat="server" /></p>
    <p><asp:Button ID="ChangePasswordPushButton" runat="server" Text="Change Password" OnClick="ChangePasswordPushButton_Click" />
        <asp:Button ID="CancelPushButton" runat="server" Text="Cancel" CausesValidation="false" OnClick="CancelPushButton_Click" /></p>
</asp:Content>
