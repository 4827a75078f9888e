<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.Projects, AldaLio.Connectors.EpiServer" %>
