<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.Items, AldaLio.Connectors.EpiServer" %>
