<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ProjectPane.ascx.cs" Inherits="UserControl_ProjectPane" %>
<div class="Group_Title">Projects <asp:LinkButton ID="_CloseBtn" runat="server" Text="[Hide]" CausesValidation="false" OnClick="_CloseBtn_Click" /></div>
<div><asp:DropDownList ID="dropProjects" runat="server" AutoPostBack="true" /></div>
<div class="Group_Title">Version</div>
<div><asp:DropDownList ID="dropVersions" runat="server" AutoPostBack="true" /></div>
<div class="Group_Title">Categories <asp:HyperLink ID="_lnkEditCategory" runat="server" Text="[Edit]" /></div>
<asp:TreeView ID="Categories" runat="server" />
