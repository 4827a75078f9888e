<%@ Control Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.Components.Header" %>
<h1>AldaLio Connector</h1>
<p><%= TagLine %></p>
