<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.Basket, AldaLio.Connectors.EpiServer" %>
