<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.ProjectReimport, AldaLio.Connectors.EpiServer" %>
