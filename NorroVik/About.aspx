<%@ Page Language="C#" AutoEventWireup="true" CodeFile="About.aspx.cs" Inherits="About" MasterPageFile="~/SimpleMaster.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <p><asp:Label ID="_lblLicense" runat="server" /></p>
    <p>Version <asp:Label ID="_lblVersion" runat="server" /></p>
</asp:Content>
