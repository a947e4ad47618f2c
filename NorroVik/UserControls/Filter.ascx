<%@ Control Language="C#" AutoEventWireup="false" CodeFile="Filter.ascx.cs" Inherits="NorroVik.UserControls.Filter" %>
Filter <asp:DropDownList ID="droplistFilter" runat="server" AutoPostBack="true" OnSelectedIndexChanged="droplistFilter_SelectedIndexChanged" />
<asp:Button ID="BtnFilter" runat="server" Text="Apply" CausesValidation="false" OnClick="BtnFilter_Click" />
