<%@ Control Language="C#" AutoEventWireup="true" CodeFile="InfoPane.ascx.cs" Inherits="UserControl_InfoPane" %>
<div class="Group_Title"><asp:Label ID="_lblTitle" runat="server" /></div>
<div><asp:Label ID="_lblDesc" runat="server" /></div>
