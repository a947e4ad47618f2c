<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditFilter.aspx.cs" Inherits="AddEditFilter" MasterPageFile="~/SimpleMaster.master" %>
<%@ Reference VirtualPath="~/SimpleMaster.master" %>
<%@ Register TagPrefix="uc" TagName="ConditionCtrl" Src="~/ConditionCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <table>
        <tr><td>Name:</td><td><asp:TextBox ID="txtName" runat="server" Columns="40" />
            <asp:RequiredFieldValidator ID="_reqName" runat="server" ControlToValidate="txtName" Text="*" ErrorMessage="Enter a name." /></td></tr>
        <tr><td>Description:</td><td><asp:TextBox ID="_txtDescription" runat="server" TextMode="MultiLine" Columns="40" Rows="3" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="_chkPublic" runat="server" Text="Public" />
            <asp:CheckBox ID="_chkDefault" runat="server" Text="Default filter" /></td></tr>
    </table>
    <div class="Group_Title">Conditions</div>
    <asp:Label ID="_lblCondInfo" runat="server" />
    <asp:GridView ID="_gridConditions" runat="server" AutoGenerateColumns="false" CssClass="RecordList"
        OnRowEditing="_gridConditions_RowEditing" OnRowDeleting="_gridConditions_RowDeleting"
        OnDataBinding="_gridConditions_DataBinding" OnRowDataBound="_gridConditions_RowDataBound">
        <HeaderStyle CssClass="Grid_Header" />
        <Columns>
            <asp:BoundField DataField="Logic" HeaderText="Logic" />
            <asp:BoundField DataField="FieldDisplayName" HeaderText="Field" />
            <asp:BoundField DataField="Operator" HeaderText="Operator" />
            <asp:BoundField DataField="DisplayValue" HeaderText="Value" />
            <asp:CommandField ShowEditButton="true" HeaderText="Edit" CausesValidation="false" />
            <asp:CommandField ShowDeleteButton="true" HeaderText="Delete" CausesValidation="false" />
        </Columns>
    </asp:GridView>
    <uc:ConditionCtrl ID="_ConditionCtrl" runat="server" />
    <p><asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="_btnCancel_Click" /></p>
</asp:Content>
