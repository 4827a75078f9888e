<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.ProjectWebservice, AldaLio.Connectors.EpiServer" %>
