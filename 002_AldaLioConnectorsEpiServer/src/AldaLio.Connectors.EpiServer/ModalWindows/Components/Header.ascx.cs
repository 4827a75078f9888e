/*
 * Header control whose page load sets ModuleUrlRoot the same way as Head, keeping the request path
 * up to and including its first "AldaLio.Connector"; TagLine is a settable text property.
 */
namespace AldaLio.Connectors.EpiServer.ModalWindows.Components
{
    using System;
    using System.Web.UI;

    using EPiServer.Security;

    public partial class Header : UserControl
    {
        protected string ModuleUrlRoot { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            var url = Request.Path;
            var firstIndex = url.IndexOf("AldaLio.Connector", StringComparison.Ordinal);
            this.ModuleUrlRoot = url.Substring(0, firstIndex) + "AldaLio.Connector";
        }

        public string TagLine { get; set; }
    }
}
