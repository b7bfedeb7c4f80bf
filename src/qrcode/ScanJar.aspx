<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ScanJar.aspx.cs" Inherits="QRCode.ScanJar" %>
<!DOCTYPE html>
<html>
<head>
    <title>Jar scan</title>
</head>
<body>
    <p>Code: <span id="code"><%: Code %></span></p>
    <p>Scanned <span id="count"><%: ScanCount %></span> times.</p>
</body>
</html>
