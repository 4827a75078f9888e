<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.CheckoutData, AldaLio.Connectors.EpiServer" %>
