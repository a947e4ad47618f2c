<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditPrj.aspx.cs" Inherits="Admin_AddEditPrj" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <table>
        <tr><td>Project name:</td><td><asp:TextBox ID="_txtPrjName" runat="server" /></td></tr>
        <tr><td>Description:</td><td><asp:TextBox ID="_txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
    </table>
    <h4>Versions</h4>
    <asp:Label ID="_lblNoVersion" runat="server" Text="The project has no version yet; add one." />
    <asp:GridView ID="_gridVersions" runat="server" AutoGenerateColumns="false" CssClass="RecordList"
        OnRowEditing="_gridVersions_RowEditing" OnRowDeleting="_gridVersions_RowDeleting" OnRowDataBound="_gridVersions_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Version" />
            <asp:BoundField DataField="Description" HeaderText="Description" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="_btnAddVersion" runat="server" Text="Add Version" OnClick="_btnAddVersion_Click" /></p>
    <h4>Categories</h4>
    <asp:GridView ID="_gridCategory" runat="server" AutoGenerateColumns="false" CssClass="RecordList"
        OnRowEditing="_gridCategory_RowEditing" OnRowDeleting="_gridCategory_RowDeleting" OnRowDataBound="_gridCategory_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Category" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="_btnAddCat" runat="server" Text="Add Category" OnClick="_btnAddCat_Click" /></p>
    <p>
        <asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnSaveClose" runat="server" Text="Save and Close" OnClick="_btnSaveClose_Click" />
        <asp:Button ID="_btnConfig" runat="server" Text="Members" OnClick="_btnConfig_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" />
    </p>
</asp:Content>
