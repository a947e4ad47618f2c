<%@ Page Language="C#" AutoEventWireup="false" CodeFile="Test2.aspx.cs" Inherits="Test2" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Test2</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Button ID="Button1" runat="server" Text="Show Values" OnClick="Button1_Click" />
        <asp:Button ID="Button2" runat="server" Text="Set Values" OnClick="Button2_Click" />
        <p><asp:Label ID="_grpValues" runat="server" /></p>
    </form>
</body>
</html>
