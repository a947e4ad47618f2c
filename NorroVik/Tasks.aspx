<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Tasks.aspx.cs" Inherits="Tasks" MasterPageFile="~/ListPage.Master" %>
<%@ Reference VirtualPath="~/ListPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<%@ Reference Control="~/UserControls/Filter.ascx" %>
<%@ Reference Control="~/UserControl/SearchCtrl.ascx" %>
<%@ Reference Control="~/UserControl/ProjectPane.ascx" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <nv:DataList ID="DataGrid" runat="server" OnInit="DataGrid_Init" />
</asp:Content>
