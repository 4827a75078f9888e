<%@ Page Language="C#" Inherits="AldaLio.Connectors.EpiServer.Pages.Configuration" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>AldaLio Connector</title>
</head>
<body>
    <form id="form1" runat="server">
        <h1>AldaLio Connector</h1>
    </form>
</body>
</html>
