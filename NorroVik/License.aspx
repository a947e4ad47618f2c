<%@ Page Language="C#" AutoEventWireup="true" CodeFile="License.aspx.cs" Inherits="License" MasterPageFile="~/SimpleMaster.master" %>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <h3>Licence</h3>
    <p>This copy of Web Bug Tracker runs as a trial. A trial database holds at most 30 bugs; new
       records are refused once that number is reached.</p>
    <p>A registration code, stored in the database, removes the limit.</p>
</asp:Content>
