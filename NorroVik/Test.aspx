<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Test.aspx.cs" Inherits="Test" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Test</title></head>
<body>
    <form id="form1" runat="server">
        <asp:DataGrid ID="DataGrid1" runat="server" AutoGenerateColumns="false" AllowSorting="true">
            <Columns><asp:BoundColumn DataField="!" HeaderText="Value" SortExpression="Value" /></Columns>
        </asp:DataGrid>
        <asp:TextBox ID="TextBox1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Submit" />
    </form>
</body>
</html>
