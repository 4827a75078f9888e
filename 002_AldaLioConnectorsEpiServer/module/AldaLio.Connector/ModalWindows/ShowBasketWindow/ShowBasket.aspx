<%@ Page Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.ShowBasketWindow.ShowBasket" %>
<%@ Register TagPrefix="aldalio" TagName="Head" Src="../Components/Head.ascx" %>
<%@ Register TagPrefix="aldalio" TagName="Header" Src="../Components/Header.ascx" %>
<%@ Register TagPrefix="aldalio" TagName="Step1" Src="Step1.ascx" %>
<%@ Register TagPrefix="aldalio" Namespace="AldaLio.Connectors.EpiServer.ModalWindows.ShowBasketWindow" Assembly="AldaLio.Connectors.EpiServer" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <aldalio:Head ID="Head" runat="server" />
</head>
<body>
    <form id="form1" runat="server">
        <aldalio:Header ID="Header" runat="server" />
        <ol>
            <li id="tabstep1" runat="server">Basket</li>
            <li id="tabstep2" runat="server">Languages</li>
            <li id="tabstep3" runat="server">Project details</li>
            <li id="tabstep4" runat="server">Summary</li>
            <li id="tabstep5" runat="server">Done</li>
        </ol>
        <div id="step1" runat="server">
            <aldalio:Step1 ID="ucStep1" runat="server" />
        </div>
        <div id="step2" runat="server">
            <p>Source: <asp:CheckBox ID="cblSourceLanguage" runat="server" Checked="true" Enabled="false" /></p>
            <asp:CheckBoxList ID="cblTargetLanguages" runat="server" />
            <aldalio:RequiredFieldValidatorForCheckBoxLists ID="valTargetLanguagesError" runat="server" ControlToValidate="cblTargetLanguages" ErrorMessage="Select at least one target language." />
        </div>
        <div id="step3" runat="server">
            <p>Service: <asp:DropDownList ID="ddlProduct" runat="server" /></p>
            <p>Project name: <asp:TextBox ID="tbProjectName" runat="server" MaxLength="255" /></p>
            <p>Terminology: <asp:DropDownList ID="ddlTerminology" runat="server" /></p>
            <p>Work area: <asp:DropDownList ID="ddlWorkarea" runat="server" /></p>
            <p>PO reference: <asp:TextBox ID="tbPoReference" runat="server" MaxLength="40" /></p>
            <p>Invoicing account: <asp:DropDownList ID="ddlAccount" runat="server" /></p>
            <p>Delivery date: <asp:TextBox ID="tbDeliveryDate" runat="server" /></p>
            <p>Briefing: <asp:TextBox ID="tbBriefing" runat="server" TextMode="MultiLine" MaxLength="3500" /></p>
        </div>
        <div id="step4" runat="server">
            <p>Validated documents: <asp:Label ID="lblValidatedDocuments" runat="server" /></p>
            <p>Words: <asp:Label ID="lblWordCount" runat="server" /></p>
            <p>Source: <asp:Label ID="lblSource" runat="server" /></p>
            <p>Targets: <asp:Label ID="lblTarget" runat="server" /></p>
            <p>Items: <asp:Label ID="lblItemCount" runat="server" /></p>
            <p><asp:Label ID="lblItemPaths" runat="server" /></p>
        </div>
        <div id="step5" runat="server">
            <p><%= ConfirmationText %></p>
        </div>
        <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="BtnBackClick" CausesValidation="false" />
        <asp:Button ID="btnNext" runat="server" OnClick="BtnNextClick" />
        <asp:Button ID="btnFinish" runat="server" Text="Finish" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="window.close(); return false;" />
    </form>
</body>
</html>
