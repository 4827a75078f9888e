/*
 * Drives a two-tab modal that lists in-progress and completed projects. Each tab holds a
 * ProjectOverviewControl, which is given a web service path and a translated heading on every
 * request. The tab link buttons switch which panel is visible and mark its tab active. The close
 * button writes a script that asks the parent window's gadget to close the dialog.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.ModalWindows.Components;

namespace AldaLio.Connectors.EpiServer.ModalWindows.ShowProjects
{
    public class ProjectOverviewControl : UserControl
    {
        protected ITranslationDictionary TranslationDictionary { get; private set; }

        public string ServiceName { get; set; }
        public string Heading { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            TranslationDictionary = new EpiTranslationDictionary();
        }
    }

    public class ShowProjects : Page
    {
        protected HtmlHead Head1;
        protected Head Head;
        protected HtmlForm form1;
        protected Header Header;
        protected HtmlGenericControl tabstep1;
        protected LinkButton lbInProgress;
        protected HtmlGenericControl tabstep2;
        protected LinkButton lbCompleted;
        protected HtmlGenericControl step1;
        protected ProjectOverviewControl InProgressControl;
        protected HtmlGenericControl step2;
        protected ProjectOverviewControl CompletedControl;
        protected Button btnClose;

        protected ITranslationDictionary TranslationDictionary { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Rebuilt on every request, including postbacks, because the heading and tagline
            // lookups below need it.
            TranslationDictionary = new EpiTranslationDictionary();
            // Runs after TranslationDictionary is set, so binding expressions on these controls
            // can use it.
            lbInProgress.DataBind();
            lbCompleted.DataBind();
            btnClose.DataBind();

            // ServiceName and Heading are plain auto-properties that are not kept in view state,
            // so they must be set again on every request.
            InitializeInProgressControl();
            InitializeCompletedControl();

            // Only the first request picks the default tab. On postbacks the tab click handlers
            // choose the panel.
            if (!IsPostBack)
                ShowInProgressProjects();
        }

        private void InitializeInProgressControl()
        {
            // A relative path from this page to the web method that returns active projects.
            InProgressControl.ServiceName = "../../Services/ProjectWebservice.asmx/GetActiveProjects";
            InProgressControl.Heading = TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowProjects, "inProgressHeading");
        }

        private void InitializeCompletedControl()
        {
            CompletedControl.ServiceName = "../../Services/ProjectWebservice.asmx/GetCompletedProjects";
            CompletedControl.Heading = TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowProjects, "completedHeading");
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Set in PreRender, after click handlers have run, so it applies whichever tab was
            // chosen.
            Header.TagLine = TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowProjects, "tagline");
            base.OnPreRender(e);
        }

        protected void OnClickCloseWindow(object sender, EventArgs e)
        {
            var sBuilder = new StringBuilder();
            sBuilder.AppendLine("<script language=\"javascript\" type=\"text/javascript\">");
            sBuilder.AppendLine(" if (window.parent && window.parent.gadget) { window.parent.gadget.closeShowProjects(); }");
            sBuilder.AppendLine("</script>");

            // The fixed key "close" registers the block only once per request. The test on
            // window.parent.gadget stops the script from failing when the page is not inside the
            // gadget's frame.
            ClientScript.RegisterClientScriptBlock(GetType(), "close", sBuilder.ToString());
        }

        protected void lbInProgress_OnClick(object sender, EventArgs e)
        {
            ShowInProgressProjects();
        }

        protected void lbCompleted_OnClick(object sender, EventArgs e)
        {
            ShowCompletedProjects();
        }

        /// <summary>
        /// Clears both tabs and hides both panels, so each Show method only turns its own pair on.
        /// The close button is visible on either tab.
        /// </summary>
        private void HideAll()
        {
            tabstep1.Attributes.Remove("class");
            tabstep2.Attributes.Remove("class");

            btnClose.Visible = true;
            step1.Visible = false;
            step2.Visible = false;
        }

        private void ShowInProgressProjects()
        {
            HideAll();

            step1.Visible = true;
            tabstep1.Attributes.Add("class", "active");
        }

        private void ShowCompletedProjects()
        {
            HideAll();

            step2.Visible = true;
            tabstep2.Attributes.Add("class", "active");
        }
    }
}
