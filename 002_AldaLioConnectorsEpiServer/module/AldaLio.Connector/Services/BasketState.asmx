<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.BasketState, AldaLio.Connectors.EpiServer" %>
