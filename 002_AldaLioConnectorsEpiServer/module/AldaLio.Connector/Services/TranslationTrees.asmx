<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.TranslationTrees, AldaLio.Connectors.EpiServer" %>
