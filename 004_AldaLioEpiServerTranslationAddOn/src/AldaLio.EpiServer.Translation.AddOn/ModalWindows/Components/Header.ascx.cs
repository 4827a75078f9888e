/*
 * Exposes TagLine to be set from markup. On load it computes ModuleUrlRoot from the request path,
 * the same way Head does.
 */
using System;

namespace AldaLio.EpiServer.Translation.AddOn.ModalWindows.Components
{
    public class Header : System.Web.UI.UserControl
    {
        public string TagLine { get; set; }
        protected string ModuleUrlRoot;

        protected void Page_Load(object sender, EventArgs e)
        {
            var path = Request.Path;
            var lastIndexOfModulePath = path.IndexOf("AldalioConnector", StringComparison.Ordinal);
            // The path is cut after the first "AldalioConnector". If that segment is missing,
            // IndexOf returns -1 and Substring throws.
            ModuleUrlRoot = path.Substring(0, lastIndexOfModulePath) + "AldalioConnector";
        }
    }
}
