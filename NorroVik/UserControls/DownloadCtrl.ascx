<%@ Control Language="C#" AutoEventWireup="false" Inherits="NorroVik.UserControls.DownloadCtrl" %>
<asp:DataGrid ID="_FileGrid" runat="server" AutoGenerateColumns="false" CssClass="RecordList" GridLines="None">
    <HeaderStyle CssClass="Grid_Header" />
    <Columns>
        <asp:BoundColumn DataField="FileName" HeaderText="File" />
        <asp:BoundColumn DataField="Size" HeaderText="Size (bytes)" />
        <asp:TemplateColumn>
            <ItemTemplate>
                <asp:ImageButton ID="Down" runat="server" ImageUrl="~/images/downarrow.gif" AlternateText="Download" ToolTip="Download" CausesValidation="false"
                    CommandArgument='<%# Eval("ID") %>' CommandName='<%# Eval("FileName") %>' OnClick="btnDownload" />
                <asp:ImageButton ID="Del" runat="server" ImageUrl="~/images/clear.jpeg" AlternateText="Remove" ToolTip="Remove" CausesValidation="false"
                    CommandArgument='<%# Eval("ID") %>' CommandName='<%# Eval("FileName") %>' OnClick="btnDelete" />
            </ItemTemplate>
        </asp:TemplateColumn>
    </Columns>
</asp:DataGrid>
<asp:Label ID="_lblUploadError" runat="server" Visible="false" ForeColor="Red" Text="The file is larger than 3 MB and was not added." /><br />
<input type="file" id="_FileUpload" runat="server" />
<asp:Button ID="btnAdd" runat="server" Text="Attach" CausesValidation="false" OnClick="btnAdd_Click" />
