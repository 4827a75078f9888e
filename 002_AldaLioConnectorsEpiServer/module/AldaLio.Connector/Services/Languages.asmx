<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.Languages, AldaLio.Connectors.EpiServer" %>
