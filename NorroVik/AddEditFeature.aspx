<%@ Page Language="C#" AutoEventWireup="false" CodeFile="AddEditFeature.aspx.cs" Inherits="NorroVik.Web.AddEditFeature" MasterPageFile="~/SimpleMaster.master" %>
<%@ Reference VirtualPath="~/SimpleMaster.master" %>
<%@ Register TagPrefix="nv" Namespace="NorroVik.UserControls" %>
<%@ Register TagPrefix="uc" TagName="DownloadCtrl" Src="~/UserControls/DownloadCtrl.ascx" %>
<%@ Register TagPrefix="uc" TagName="GroupCtrl" Src="~/UserControls/GroupCtrl.ascx" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <div class="Buttons">
        <asp:Button ID="btnSaveAdd" runat="server" Text="Save &amp; Add New" />
        <asp:Button ID="btnSaveClose" runat="server" Text="Save &amp; Close" />
        <asp:Button ID="btnClose" runat="server" Text="Close" CausesValidation="false" />
    </div>
    <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    <asp:RequiredFieldValidator runat="server" ControlToValidate="name" ErrorMessage="The name is required." Display="None" />
    <nv:ControlGroupTable ID="_groupTable" runat="server" Width="100%" />
    <uc:GroupCtrl ID="GroupctrlAtt" runat="server" GroupTitle="Attachments" />
    <uc:DownloadCtrl ID="ctrlAttachment" runat="server" />
    <div class="Buttons">
        <asp:Button ID="btnSaveAdd1" runat="server" Text="Save &amp; Add New" />
        <asp:Button ID="btnSaveClose1" runat="server" Text="Save &amp; Close" />
        <asp:Button ID="btnClose1" runat="server" Text="Close" CausesValidation="false" />
    </div>
</asp:Content>
