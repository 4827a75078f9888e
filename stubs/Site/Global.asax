<%-- The host's part of the site (not the add-on): the application class is AldaLio.Site.Global (Global.cs). --%>
<%@ Application Language="C#" Inherits="AldaLio.Site.Global" %>
