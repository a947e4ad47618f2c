<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Workflow.aspx.cs" Inherits="Admin_Workflow" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <table>
        <tr><td>List:</td><td><asp:DropDownList ID="_dropListType" runat="server" AutoPostBack="true">
            <asp:ListItem Value="1" Text="Bugs" />
            <asp:ListItem Value="2" Text="Features" />
            <asp:ListItem Value="3" Text="Tasks" />
        </asp:DropDownList></td></tr>
        <tr><td>First status:</td><td><nv:PickList ID="_dropFirstStatus" runat="server" /></td></tr>
    </table>
    <p>A checked box lets a record go from the status of its row to the status of its column.</p>
    <asp:GridView ID="_gridFlow" runat="server" AutoGenerateColumns="false" CssClass="RecordList" OnRowDataBound="_gridFlow_RowDataBound">
        <HeaderStyle CssClass="Workflow_header" />
        <RowStyle CssClass="Workflow_Row" />
        <AlternatingRowStyle CssClass="Workflow_AltRow" />
    </asp:GridView>
    <asp:Table ID="_Workflow" runat="server" Visible="false" />
    <p><asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" /></p>
</asp:Content>
