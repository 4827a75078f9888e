/*
 * Adds the page to the EPiServer admin menu and, before the page lifecycle begins, answers with
 * status 401 and ends the response for any caller without admin access.
 */
using System;
using EPiServer.PlugIn;
using EPiServer.Security;
using EPiServer.Shell.WebForms;

namespace AldaLio.Connectors.EpiServer.Pages
{
    [GuiPlugIn(
        Area = PlugInArea.AdminMenu,
        DisplayName = "AldaLio Connector",
        Description = "AldaLio CMS connector",
        UrlFromModuleFolder = "Pages/Configuration.aspx")]
    public class Configuration : WebFormsBase
    {
        protected override void OnPreInit(EventArgs e)
        {
            if (!PrincipalInfo.HasAdminAccess)
            {
                Response.StatusCode = 401;
                Response.End();
            }

            base.OnPreInit(e);
        }
    }
}
