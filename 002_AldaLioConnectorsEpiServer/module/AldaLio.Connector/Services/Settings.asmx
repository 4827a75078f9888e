<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.Settings, AldaLio.Connectors.EpiServer" %>
