<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.ProjectCreation, AldaLio.Connectors.EpiServer" %>
