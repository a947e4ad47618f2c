<%@ Page Language="C#" AutoEventWireup="true" CodeFile="error.aspx.cs" Inherits="error" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Web Bug Tracker - Error</title>
    <link href="~/css/NorroVik.css" rel="stylesheet" type="text/css" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <h3>An error occurred</h3>
        <p><asp:Label ID="_lblMsg" runat="server" /></p>
        <p><asp:Label ID="_lblDetailInfo" runat="server" /></p>
        <p>Page: <asp:Label ID="_lblReferUrl" runat="server" /></p>
        <p><a href="Default.aspx">Back</a></p>
    </form>
</body>
</html>
