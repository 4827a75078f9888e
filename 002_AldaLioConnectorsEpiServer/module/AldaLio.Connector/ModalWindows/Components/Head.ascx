<%@ Control Language="C#" AutoEventWireup="true" Inherits="AldaLio.Connectors.EpiServer.ModalWindows.Components.Head" %>
<meta charset="utf-8" />
