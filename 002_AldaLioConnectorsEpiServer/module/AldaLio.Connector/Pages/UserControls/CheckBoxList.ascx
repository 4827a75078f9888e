<%@ Control Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.Pages.UserControls.CheckBoxList" %>
<%@ Register TagPrefix="aldalio" Namespace="AldaLio.Connectors.EpiServer.Pages.Components" Assembly="AldaLio.Connectors.EpiServer" %>
<table>
    <caption><%= HeaderText %></caption>
    <tr><th><%= TextColumnHeader %></th><th><%= CheckboxColumnHeader %></th><th><%= RadioColumnHeader %></th></tr>
    <asp:ListView ID="CheckboxListView" runat="server" OnItemDataBound="CheckboxlListView_OnDataBound">
        <LayoutTemplate><asp:PlaceHolder ID="itemPlaceholder" runat="server" /></LayoutTemplate>
        <ItemTemplate>
            <tr>
                <td><asp:Label ID="LabelName" runat="server" /><asp:Label ID="LabelId" runat="server" Visible="false" /></td>
                <td><asp:CheckBox ID="CheckboxSelected" runat="server" /></td>
                <td><aldalio:RepeaterRadioButton ID="RadioButton" runat="server" GroupName="default" Visible="false" /></td>
            </tr>
        </ItemTemplate>
    </asp:ListView>
</table>
