<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditVersion.aspx.cs" Inherits="Admin_AddEditVersion" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <table>
        <tr><td>Version name:</td><td><asp:TextBox ID="_txtName" runat="server" />
            <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtName" Text="*" /></td></tr>
        <tr><td>Description:</td><td><asp:TextBox ID="_txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <p>
        <asp:Button ID="_btnSave" runat="server" Text="OK" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" CausesValidation="false" />
    </p>
</asp:Content>
