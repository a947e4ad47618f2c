<%@ Control Language="C#" AutoEventWireup="true" CodeFile="SearchCtrl.ascx.cs" Inherits="NorroVik.UserControl.SearchCtrl" %>
Search <asp:TextBox ID="TextBoxKeyword" runat="server" /> in <asp:DropDownList ID="droplistField" runat="server" />
<asp:Button ID="btnGo" runat="server" Text="Go" CausesValidation="false" OnClick="btnGo_Click" />
<asp:Button ID="btnClear" runat="server" Text="Clear" CausesValidation="false" OnClick="btnClear_Click" />
