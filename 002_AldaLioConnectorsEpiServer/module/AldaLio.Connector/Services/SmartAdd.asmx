<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.SmartAdd, AldaLio.Connectors.EpiServer" %>
