<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Filters.aspx.cs" Inherits="Filters" MasterPageFile="~/TabPage.Master" %>
<%@ Reference VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <p>List: <asp:DropDownList ID="dropFilterList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="dropFilterList_SelectedIndexChanged" /></p>
    <asp:Label ID="lblInfo" runat="server" ForeColor="Red" />
    <asp:GridView ID="_GridFilters" runat="server" AutoGenerateColumns="false" CssClass="RecordList" OnRowDataBound="_GridFilters_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <AlternatingRowStyle CssClass="Grid_AltItem" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Name" />
            <asp:BoundField DataField="Description" HeaderText="Description" />
            <asp:CheckBoxField DataField="Public" HeaderText="Public" />
            <asp:CheckBoxField DataField="Default" HeaderText="Default" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="btnAdd" runat="server" Text="Add New Filter" OnClick="btnAdd_Click" /></p>
</asp:Content>
