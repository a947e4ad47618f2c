<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ConditionCtrl.ascx.cs" Inherits="ConditionCtrl" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<table>
    <tr><td>Logic</td><td>Field</td><td>Operator</td><td>Value</td><td></td></tr>
    <tr>
        <td><nv:PickList ID="_dropLogic" runat="server" /></td>
        <td><nv:PickList ID="_dropFldName" runat="server" AutoPostBack="true" CausesValidation="false" OnSelectedIndexChanged="_dropFldName_SelectedIndexChanged" /></td>
        <td><nv:PickList ID="_dropOperator" runat="server" /></td>
        <td><asp:TextBox ID="_ValueTxt" runat="server" ValidationGroup="CondCtrlGroup" />
            <asp:RequiredFieldValidator ID="_ReqValidator" runat="server" ControlToValidate="_ValueTxt" ValidationGroup="CondCtrlGroup" Text="*" ErrorMessage="Enter a value." />
            <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="_ValueTxt" ValidationGroup="CondCtrlGroup" Type="Integer" MinimumValue="-2147483648" MaximumValue="2147483647" Text="Enter a number." Enabled="false" />
            <nv:PickList ID="_Valuedroplist" runat="server" />
            <nv:CalendarCtrl ID="_ValueDate" runat="server" />
            <nv:DateTimeCtrl ID="_DateTime" runat="server" />
            <nv:DurationCtrl ID="_ValueDateTime" runat="server" />
            <asp:CheckBox ID="_valueCheck" runat="server" /></td>
        <td><asp:Button ID="_btnAdd" runat="server" Text="Add" ValidationGroup="CondCtrlGroup" OnClick="_btnAdd_Click" />
            <asp:Button ID="_btnUpdate" runat="server" Text="Update" ValidationGroup="CondCtrlGroup" OnClick="_btnUpdate_Click" />
            <asp:Button ID="_btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="_btnCancel_Click" /></td>
    </tr>
</table>
