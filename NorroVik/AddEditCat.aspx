<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditCat.aspx.cs" Inherits="AddEditCat" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <p>Name: <asp:TextBox ID="_txtName" runat="server" Columns="40" />
        <asp:RequiredFieldValidator ID="_reqName" runat="server" ControlToValidate="_txtName" Text="*" ErrorMessage="Enter a name." /></p>
    <p><asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="_btnCancel_Click" /></p>
</asp:Content>
