<%@ Control Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.ShowProjects.ProjectOverviewControl" %>
<h2><%= Heading %></h2>
<table data-url="<%= ServiceName %>"></table>
