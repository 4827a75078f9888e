<%@ Page Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.ShowProjects.ShowProjects" %>
<%@ Register TagPrefix="aldalio" TagName="Head" Src="../Components/Head.ascx" %>
<%@ Register TagPrefix="aldalio" TagName="Header" Src="../Components/Header.ascx" %>
<%@ Register TagPrefix="aldalio" TagName="ProjectOverview" Src="ProjectOverviewControl.ascx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <aldalio:Head ID="Head" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <aldalio:Header ID="Header" runat="server" />
        <ul>
            <li id="tabstep1" runat="server"><asp:LinkButton ID="lbInProgress" runat="server" Text="In progress" OnClick="lbInProgress_OnClick" /></li>
            <li id="tabstep2" runat="server"><asp:LinkButton ID="lbCompleted" runat="server" Text="Completed" OnClick="lbCompleted_OnClick" /></li>
        </ul>
        <div id="step1" runat="server">
            <aldalio:ProjectOverview ID="InProgressControl" runat="server" />
        </div>
        <div id="step2" runat="server">
            <aldalio:ProjectOverview ID="CompletedControl" runat="server" />
        </div>
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="OnClickCloseWindow" />
    </form>
</body>
</html>
