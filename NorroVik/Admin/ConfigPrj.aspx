<%@ Page Language="C#" AutoEventWireup="false" CodeFile="ConfigPrj.aspx.cs" Inherits="Admin_ConfigPrj" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="_lblRightDisabled" runat="server" Visible="false" ForeColor="Red" Text="Project members and roles are not in use. " />
    <h4>Members and roles</h4>
    <p>
        <asp:DropDownList ID="_dropNotAssignedUser" runat="server" />
        <asp:Button ID="_btnAssignUser" runat="server" Text="Add Member" OnClick="_btnAssignUser_Click" />
    </p>
    <asp:Label ID="_lblNoUser" runat="server" Text="No user is assigned to this project." />
    <asp:GridView ID="_gridPrjRole" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="RecordList"
        OnRowDeleting="_gridPrjRole_RowDeleting" OnRowDataBound="_gridPrjRole_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="User" />
            <asp:TemplateField HeaderText="Role">
                <ItemTemplate><nv:PickList ID="dropRole" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowDeleteButton="true" DeleteText="Remove" HeaderText="Remove" />
        </Columns>
    </asp:GridView>
    <h4>Categories of each member</h4>
    <asp:Label ID="_lblCatNoUser" runat="server" Text="No user is assigned to this project." />
    <asp:GridView ID="_gridCategory" runat="server" AutoGenerateColumns="false" CssClass="RecordList">
        <HeaderStyle CssClass="Grid_Header" />
    </asp:GridView>
    <p>
        <asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnSaveClose" runat="server" Text="Save and Close" OnClick="_btnSaveClose_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" />
    </p>
</asp:Content>
