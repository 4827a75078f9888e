<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.PlatformAccess, AldaLio.Connectors.EpiServer" %>
