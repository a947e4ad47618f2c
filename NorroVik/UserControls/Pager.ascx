<%@ Control Language="C#" AutoEventWireup="true" Inherits="NorroVik.UserControls.Pager" %>
<span class="Pager_Text">Records: <asp:Label ID="_lblTotal" runat="server" /></span>
<span class="Pager_Text">Page <asp:Label ID="labelCurPage" runat="server" /> of <asp:Label ID="labelTotalPage" runat="server" /></span>
<asp:LinkButton ID="btnFirst" runat="server" Text="First" CausesValidation="false" OnClick="btnFirst_Click" />
<asp:LinkButton ID="btnBack" runat="server" Text="Prev" CausesValidation="false" OnClick="btnBack_Click" />
<asp:DataList ID="PageNumbers" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <ItemTemplate><asp:LinkButton runat="server" CausesValidation="false" CommandArgument='<%# Container.DataItem %>' Text='<%# Container.DataItem %>' OnClick="btnCurPageChanged" /></ItemTemplate>
    <SelectedItemTemplate><b><%# Container.DataItem %></b></SelectedItemTemplate>
</asp:DataList>
<asp:LinkButton ID="btnNext" runat="server" Text="Next" CausesValidation="false" OnClick="btnNext_Click" />
<asp:LinkButton ID="btnLast" runat="server" Text="Last" CausesValidation="false" OnClick="btnLast_Click" />
<asp:TextBox ID="txtPageNum" runat="server" Columns="3" ValidationGroup="Pager" />
<asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtPageNum" Operator="DataTypeCheck" Type="Integer" Text="*" ValidationGroup="Pager" />
<asp:Button ID="btnGo" runat="server" Text="Go" ValidationGroup="Pager" OnClick="btnGo_Click" />
