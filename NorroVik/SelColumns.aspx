<%@ Page Language="C#" AutoEventWireup="false" CodeFile="SelColumns.aspx.cs" Inherits="SelColumns" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <p>List: <asp:DropDownList ID="_dropListType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="_dropListType_SelectedIndexChanged" /></p>
    <asp:Label ID="_lblInfo" runat="server" Visible="false" />
    <asp:GridView ID="_gridVisibleColumns" runat="server" AutoGenerateColumns="false" CssClass="RecordList">
        <HeaderStyle CssClass="Grid_Header" />
        <Columns>
            <asp:BoundField DataField="HeaderText" HeaderText="Column" />
            <asp:TemplateField HeaderText="Width"><ItemTemplate><asp:TextBox ID="TextWidth" runat="server" Columns="5" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="Align"><ItemTemplate><asp:DropDownList ID="dropAlign" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:CheckBoxField DataField="Wrap" HeaderText="Wrap" />
            <asp:ButtonField CommandName="Up" Text="Up" HeaderText="Up" />
            <asp:ButtonField CommandName="Down" Text="Down" HeaderText="Down" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" />
        </Columns>
    </asp:GridView>
    <p>Available columns: <nv:PickList ID="_dropAvailableColumns" runat="server" />
        <asp:Button ID="_btnAdd" runat="server" Text="Add" OnClick="_btnAdd_Click" /></p>
    <p><asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" /></p>
</asp:Content>
