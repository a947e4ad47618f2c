<%@ Control Language="C#" AutoEventWireup="true" CodeFile="TabCtrl.ascx.cs" Inherits="NorroVik.UserControls.TabCtrl" %>
<asp:DataList ID="Tabs" runat="server" RepeatDirection="Horizontal" CssClass="Tabs" ItemStyle-CssClass="Tab" SelectedItemStyle-CssClass="Tab_Selected">
    <ItemTemplate><a href='<%# ResolveUrl(((NorroVik.UserControls.SPageUrl)Container.DataItem).strUrl) %>'><%# ((NorroVik.UserControls.SPageUrl)Container.DataItem).strName %></a></ItemTemplate>
</asp:DataList>
