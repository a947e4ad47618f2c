<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditUser.aspx.cs" Inherits="Admin_AddEditUser" MasterPageFile="~/TabPage.Master" %>
<%@ MasterType VirtualPath="~/TabPage.Master" %>
<%@ Reference Control="~/UserControls/TabCtrl.ascx" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <asp:Label ID="_lblError" runat="server" ForeColor="Red" />
    <table>
        <tr><td>Login name:</td><td><asp:TextBox ID="_txtLoginName" runat="server" />
            <asp:Button ID="_btnCheck" runat="server" Text="Check Availability" OnClick="_btnCheck_Click" CausesValidation="false" />
            <asp:Label ID="_lblCheckResult" runat="server" /></td></tr>
        <tr><td>User name:</td><td><asp:TextBox ID="_txtUserName" runat="server" /></td></tr>
        <tr><td>Description:</td><td><asp:TextBox ID="_txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
        <tr><td>Email:</td><td><asp:TextBox ID="_txtEmail" runat="server" /></td></tr>
        <tr><td>Telephone:</td><td><asp:TextBox ID="_txtPhone" runat="server" /></td></tr>
        <tr><td><asp:Label ID="_lblInitialPwd" runat="server" Text="Password:" /></td><td><asp:TextBox ID="_txtInitalPwd" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="_ReqValidator" runat="server" ControlToValidate="_txtInitalPwd" Enabled="false" Text="*" /></td></tr>
        <tr><td><asp:Label ID="_lblConfirmPwd" runat="server" Text="Confirm password:" /></td><td><asp:TextBox ID="_txtConfirmPwd" runat="server" TextMode="Password" />
            <asp:RequiredFieldValidator ID="_ReqValidConfirmPwd" runat="server" ControlToValidate="_txtConfirmPwd" EnableClientScript="false" Text="*" />
            <asp:CompareValidator ID="_CompValidator" runat="server" ControlToValidate="_txtConfirmPwd" ControlToCompare="_txtInitalPwd" Enabled="false" Text="The passwords differ." /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="_chkActivate" runat="server" Text="Active" /></td></tr>
        <tr><td></td><td><asp:Button ID="_btnResetPassword" runat="server" Text="Reset Password" OnClick="_btnResetPassword_Click" CausesValidation="false" />
            <asp:Label ID="_lblResetPwd" runat="server" Visible="false" /></td></tr>
    </table>
    <h4>Projects and roles</h4>
    <asp:Label ID="_lblRightDisabled" runat="server" Visible="false" ForeColor="Red" Text="Project and role assignments are not in use. " />
    <p>
        <asp:Label ID="_lblText" runat="server" Text="Assign project:" />
        <asp:DropDownList ID="_dropNotAssignedProject" runat="server" />
        <asp:Button ID="_btnAssignPrj" runat="server" Text="Assign" OnClick="_btnAssignPrj_Click" CausesValidation="false" />
    </p>
    <asp:GridView ID="_gridPrjRole" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" CssClass="RecordList"
        OnRowDataBound="_gridPrjRole_RowDataBound" OnRowDeleting="_gridPrjRole_RowDeleting">
        <HeaderStyle CssClass="Grid_Header" />
        <Columns>
            <asp:BoundField DataField="Name" HeaderText="Project" />
            <asp:TemplateField HeaderText="Role">
                <ItemTemplate><nv:PickList ID="dropRole" runat="server" /></ItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowDeleteButton="true" DeleteText="Remove" HeaderText="Remove" CausesValidation="false" />
        </Columns>
    </asp:GridView>
    <p>
        <asp:Button ID="_btnSave" runat="server" Text="Save" OnClick="_btnSave_Click" />
        <asp:Button ID="_btnSaveClose" runat="server" Text="Save and Close" OnClick="_btnSaveClose_Click" />
        <asp:Button ID="_btnCancel" runat="server" Text="Cancel" OnClick="_btnCancel_Click" CausesValidation="false" />
    </p>
</asp:Content>
