<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditCategory.aspx.cs" Inherits="Admin_AddEditCat" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <table>
        <tr><td>Category name:</td><td><asp:TextBox ID="_txtName" runat="server" />
            <asp:RequiredFieldValidator runat="server" ControlToValidate="_txtName" Text="*" /></td></tr>
    </table>
    <p>
        <asp:Button ID="_btnSave" runat="server" Text="OK" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" CausesValidation="false" />
    </p>
</asp:Content>
