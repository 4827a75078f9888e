<%@ Page Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.ShowTransaction" %>
<%@ Register TagPrefix="aldalio" TagName="Head" Src="Components/Head.ascx" %>
<%@ Register TagPrefix="aldalio" TagName="Header" Src="Components/Header.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <aldalio:Head ID="Head" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <aldalio:Header ID="Header" runat="server" />
        <div id="step2" runat="server">
            <p>Items already in the basket: <%= AlreadyAdded %></p>
        </div>
        <asp:Button ID="btnOkHidden" runat="server" Text="Add" OnClick="OnAddCloseWindow" />
    </form>
</body>
</html>
