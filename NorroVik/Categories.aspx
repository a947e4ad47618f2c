<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Categories.aspx.cs" Inherits="NorroVik.Web.CategoriesPage" MasterPageFile="~/TabPage.Master" %>
<%@ Reference VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <img id="Img1" runat="server" src="~/images/logo.jpg" alt="" visible="false" />
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <asp:GridView ID="_gridCats" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="RecordList"
        OnRowEditing="_gridCats_RowEditing" OnRowDeleting="_gridCats_RowDeleting" OnRowDataBound="_gridCats_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <AlternatingRowStyle CssClass="Grid_AltItem" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Category" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <img id="Img2" runat="server" src="~/images/logo.jpg" alt="" visible="false" />
    <p><asp:Button ID="_btnAdd" runat="server" Text="Add New Category" OnClick="_btnAdd_Click" /></p>
</asp:Content>
