<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Roles.aspx.cs" Inherits="Admin_Roles" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <p>
        <asp:Label ID="_lblRightsDisabled" runat="server" Text="Rights and Projects Assignments are disabled: every user has every right in every project.<br />" />
        <asp:Button ID="_btnEnable" runat="server" OnClick="_btnEnable_Click" />
    </p>
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <asp:GridView ID="_gridRoles" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="RecordList"
        OnRowDeleting="_gridRoles_RowDeleting" OnRowEditing="_gridRoles_RowEditing" OnRowDataBound="_gridRoles_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <AlternatingRowStyle CssClass="Grid_AltItem" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Role" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="_btnAdd" runat="server" Text="Add New Role" OnClick="_btnAdd_Click" /></p>
</asp:Content>
