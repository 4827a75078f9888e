/*
 * On each load, ModuleUrlRoot is set to the request path up to and including the first
 * "AldalioConnector" segment. Markup can then build URLs relative to the module.
 */
using System;

namespace AldaLio.EpiServer.Translation.AddOn.ModalWindows.Components
{
    public class Head : System.Web.UI.UserControl
    {
        protected string ModuleUrlRoot
        {
            get;
            private set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var path = Request.Path;
            var lastIndexOfModulePath = path.IndexOf("AldalioConnector", StringComparison.Ordinal);
            // Example: "/a/AldalioConnector/ModalWindows/x.aspx" gives "/a/AldalioConnector". A
            // path without the segment makes Substring throw.
            ModuleUrlRoot = path.Substring(0, lastIndexOfModulePath) + "AldalioConnector";
        }
    }
}
