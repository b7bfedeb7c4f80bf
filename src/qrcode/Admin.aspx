<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Admin.aspx.cs" Inherits="QRCode.Admin" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>QR codes for jars</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>
            Brand: <asp:DropDownList ID="ddlBrand" runat="server" />
            Norm: <asp:TextBox ID="txtBrand" runat="server" />
            <asp:Button ID="btnAddBrand" runat="server" Text="Add norm" OnClick="btnAddBrand_Click" />
        </p>
        <p>
            Brand-Norm: <asp:DropDownList ID="ddlBrandNorms" runat="server" />
            Count: <asp:TextBox ID="txtCount" runat="server" />
            <asp:Button ID="btnCreate" runat="server" Text="Create codes" OnClick="btnCreate_Click" />
        </p>
        <table>
            <tr><th>Code</th><th>Brand-Norm</th><th>Scans</th><th></th></tr>
            <% foreach (var scan in scanList) { %>
            <tr>
                <td><%: scan.Code %></td>
                <td><%: scan.BrandNorm %></td>
                <td><%: scan.ScanCount %></td>
                <td><a href="ScanJar.aspx?Code=<%: scan.Code %>">Scan</a></td>
            </tr>
            <% } %>
        </table>
    </form>
</body>
</html>
