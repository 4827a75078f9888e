<%@ Control Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.ShowBasketWindow.Step1" %>
<h2><%= TranslationDictionary.Lookup(AldaLio.Connectors.EpiServer.Business.FrontEndTranslation.TranslationDictionaryDomain.Common, "basket") %></h2>
