<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.ProjectRestart, AldaLio.Connectors.EpiServer" %>
