<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Test2.aspx.cs" Inherits="Test2" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Test2</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="btnShowValues" runat="server" Text="Show Values" OnClick="btnShowValues_Click" />
        <asp:Button ID="btnSetValues" runat="server" Text="Set Values" OnClick="btnSetValues_Click" />
        <p><asp:Label ID="_grpValues" runat="server" /></p>
    </form>
</body>
</html>
