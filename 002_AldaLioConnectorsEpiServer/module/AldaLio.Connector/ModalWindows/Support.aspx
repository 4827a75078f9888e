<%@ Page Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.Support" %>
<%@ Register TagPrefix="aldalio" TagName="Head" Src="Components/Head.ascx" %>
<%@ Register TagPrefix="aldalio" TagName="Header" Src="Components/Header.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <aldalio:Head ID="Head" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <aldalio:Header ID="Header" runat="server" />
        <p><asp:Label ID="lblMessage" runat="server" /></p>
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="OnClickCloseWindow" />
    </form>
</body>
</html>
