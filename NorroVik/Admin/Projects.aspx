<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Projects.aspx.cs" Inherits="Admin_Projects" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <asp:GridView ID="_gridPrjs" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="RecordList"
        OnRowDeleting="_gridPrjs_RowDeleting" OnRowEditing="_gridPrjs_RowEditing" OnRowDataBound="_gridPrjs_RowDataBound"
        OnRowCommand="_gridPrjs_RowCommand" OnRowUpdating="_gridPrjs_RowUpdating">
        <HeaderStyle CssClass="Grid_Header" />
        <AlternatingRowStyle CssClass="Grid_AltItem" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Project" />
            <asp:BoundField DataField="Description" HeaderText="Description" />
            <asp:ButtonField CommandName="Config" Text="Members" HeaderText="Configure" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="_btnAdd" runat="server" Text="Add New Project" OnClick="_btnAdd_Click" /></p>
</asp:Content>
