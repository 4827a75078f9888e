/*
 * Shows a translated support message for one project and lets the user close the dialog through
 * the parent gadget. The message template is filled with the projectId query value, and the
 * tagline is set before rendering.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.ModalWindows.Components;

namespace AldaLio.Connectors.EpiServer.ModalWindows
{
    public class Support : Page
    {
        protected ITranslationDictionary TranslationDictionary;
        protected Head Head;
        protected HtmlForm form1;
        protected Header Header;
        protected Label lblMessage;
        protected Button btnClose;

        protected void Page_Load(object sender, EventArgs e)
        {
            TranslationDictionary = new EpiTranslationDictionary();
            btnClose.DataBind();

            // The query value is HTML-encoded because Label writes Text into the page unencoded.
            // The template's first placeholder receives it, so projectId 42 puts 42 into the
            // message.
            var msg = string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.Support, "message"), HttpUtility.HtmlEncode(Request.QueryString["projectId"]));
            lblMessage.Text = msg;
        }

        protected override void OnPreRender(EventArgs e)
        {
            Header.TagLine = TranslationDictionary.Lookup(TranslationDictionaryDomain.Support, "tagline");

            base.OnPreRender(e);
        }

        protected void OnClickCloseWindow(object sender, EventArgs e)
        {
            var sBuilder = new StringBuilder();
            sBuilder.AppendLine("<script language=\"javascript\" type=\"text/javascript\">");
            sBuilder.AppendLine(" if (window.parent && window.parent.gadget) { window.parent.gadget.closeSupportDialog(); }");
            sBuilder.AppendLine("</script>");

            // Follows the same pattern as the projects window's close handler, but calls
            // closeSupportDialog on the parent gadget.
            ClientScript.RegisterClientScriptBlock(GetType(), "close", sBuilder.ToString());
        }
    }
}
