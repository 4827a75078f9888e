<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.TemporaryBasket, AldaLio.Connectors.EpiServer" %>
