<%@ Control Language="C#" AutoEventWireup="true" CodeFile="GroupCtrl.ascx.cs" Inherits="NorroVik.UserControls.GroupCtrl" %>
<div class="Group_Title"><asp:Label ID="_GroupTitle" runat="server" /></div>
