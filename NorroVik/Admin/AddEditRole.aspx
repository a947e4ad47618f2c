<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditRole.aspx.cs" Inherits="Admin_AddEditRole" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <table>
        <tr><td>Role name:</td><td><asp:TextBox ID="_txtName" runat="server" /></td></tr>
        <tr><td>Rights from template:</td><td><asp:DropDownList ID="_dropRightTemplate" runat="server" AutoPostBack="true"
            DataTextField="Name" DataValueField="ID" OnSelectedIndexChanged="_dropRightTemplate_SelectedIndexChanged" /></td></tr>
    </table>
    <table>
        <tr><th>Bugs</th><th>Features</th><th>Tasks</th></tr>
        <tr>
            <td><asp:CheckBoxList ID="_chkBug" runat="server" /></td>
            <td><asp:CheckBoxList ID="_chkFeature" runat="server" /></td>
            <td><asp:CheckBoxList ID="_chkTask" runat="server" /></td>
        </tr>
        <tr><th>Edit bug fields</th><th>Edit feature fields</th><th>Edit task fields</th></tr>
        <tr>
            <td valign="top"><asp:CheckBoxList ID="_chkEditBug" runat="server" /></td>
            <td valign="top"><asp:CheckBoxList ID="_chkEditFeature" runat="server" /></td>
            <td valign="top"><asp:CheckBoxList ID="_chkEditTask" runat="server" /></td>
        </tr>
        <tr><th colspan="3">Management</th></tr>
        <tr><td colspan="3"><asp:CheckBoxList ID="_chkManagement" runat="server" /></td></tr>
    </table>
    <p>
        <asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnSaveClose" runat="server" Text="Save and Close" OnClick="_btnSaveClose_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" />
    </p>
</asp:Content>
