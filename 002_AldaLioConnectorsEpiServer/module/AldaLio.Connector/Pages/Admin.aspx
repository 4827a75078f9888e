<%@ Page Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.Pages.Admin" %>
<%@ Register TagPrefix="aldalio" TagName="CheckBoxList" Src="UserControls/CheckBoxList.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>AldaLio Connector</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="CurrentTab" runat="server" />
        <p>
            <asp:Label runat="server" AssociatedControlID="tbConnectionKey" Text="Key" />
            <asp:TextBox ID="tbConnectionKey" runat="server" />
            <asp:CustomValidator ID="keyValidator" runat="server" ControlToValidate="tbConnectionKey" OnServerValidate="Validate_Key" />
        </p>
        <p>
            <asp:Label runat="server" AssociatedControlID="tbConnectionEndpoint" Text="Endpoint" />
            <asp:TextBox ID="tbConnectionEndpoint" runat="server" />
            <asp:CustomValidator ID="endpointValidator" runat="server" ControlToValidate="tbConnectionEndpoint" OnServerValidate="Validate_Endpoint" />
        </p>
        <aldalio:CheckBoxList ID="BlockTypesCbl" runat="server" />
        <aldalio:CheckBoxList ID="PropertiesCbl" runat="server" />
        <aldalio:CheckBoxList ID="MetadataPropertyList" runat="server" />
        <aldalio:CheckBoxList ID="WorkAreasCbl" runat="server" DisplayRadioButtons="true" />
        <aldalio:CheckBoxList ID="InvoicingAccountsCbl" runat="server" DisplayRadioButtons="true" />
        <aldalio:CheckBoxList ID="TerminologiesCbl" runat="server" DisplayRadioButtons="true" />
        <aldalio:CheckBoxList ID="ProductsCbl" runat="server" DisplayRadioButtons="true" />
        <table>
            <asp:Repeater ID="RptCultures" runat="server" OnItemDataBound="RptCultures_OnItemDataBound">
                <ItemTemplate>
                    <tr>
                        <td><asp:Label ID="LblName" runat="server" /></td>
                        <td><asp:DropDownList ID="DdlCynevexLanguage" runat="server" OnDataBinding="DdlCynevexLanguage_OnDataBinding" /></td>
                    </tr>
                </ItemTemplate>
            </asp:Repeater>
        </table>
        <asp:Button ID="SaveBtn" runat="server" OnClick="SaveBtn_OnClick" />
    </form>
</body>
</html>
