<%@ Page Language="C#" AutoEventWireup="true" CodeFile="UserOption.aspx.cs" Inherits="UserOption" MasterPageFile="~/TabPage.Master" %>
<%@ Reference VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <ul>
        <li><a href="UpdateProfile.aspx">Update Profile</a>: change your user name, description, email and telephone.</li>
        <li><a href="ChangePwd.aspx">Change Password</a>: change your password.</li>
        <li><a href="PageDisp.aspx">Page Display</a>: set the number of records shown in one page.</li>
        <li><a href="SelColumns.aspx">Customize Columns</a>: choose, order and size the columns of the lists.</li>
        <li><a href="Filters.aspx">Edit Filters</a>: add, edit and delete your filters.</li>
    </ul>
</asp:Content>
