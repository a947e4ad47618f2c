<%@ Page Language="C#" AutoEventWireup="false" CodeFile="PageDisp.aspx.cs" Inherits="PageDisp" MasterPageFile="~/TabPage.Master" %>
<%@ Reference VirtualPath="~/TabPage.Master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <p>Records per page:
        <asp:DropDownList ID="dropRecordsPerPage" runat="server">
            <asp:ListItem>3</asp:ListItem>
            <asp:ListItem>5</asp:ListItem>
            <asp:ListItem>10</asp:ListItem>
            <asp:ListItem>20</asp:ListItem>
            <asp:ListItem>30</asp:ListItem>
            <asp:ListItem>50</asp:ListItem>
            <asp:ListItem>100</asp:ListItem>
        </asp:DropDownList></p>
    <asp:Label ID="lblInfo" runat="server" Visible="false" Text="The option has been saved." />
    <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" /></p>
</asp:Content>
