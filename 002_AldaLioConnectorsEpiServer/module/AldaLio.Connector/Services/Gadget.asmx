<%@ WebService Language="C#" Class="AldaLio.Connectors.EpiServer.Services.Gadget, AldaLio.Connectors.EpiServer" %>
