<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Users.aspx.cs" Inherits="Admin_Users" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <asp:GridView ID="_gridUsers" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="RecordList"
        OnRowDeleting="_gridUsers_RowDeleting" OnRowEditing="_gridUsers_RowEditing" OnRowDataBound="_gridUsers_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <AlternatingRowStyle CssClass="Grid_AltItem" />
        <Columns>
            <asp:BoundField DataField="LoginName" HeaderText="Login Name" />
            <asp:BoundField DataField="UserName" HeaderText="User Name" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:BoundField DataField="Telephone" HeaderText="Telephone" />
            <asp:CheckBoxField DataField="Active" HeaderText="Active" />
            <asp:CheckBoxField DataField="IsAdmin" HeaderText="Admin" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="_btnAdd" runat="server" Text="Add New User" OnClick="_btnAdd_Click" /></p>
</asp:Content>
