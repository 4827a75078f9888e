<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.CynevexItems, AldaLio.Connectors.EpiServer" %>
