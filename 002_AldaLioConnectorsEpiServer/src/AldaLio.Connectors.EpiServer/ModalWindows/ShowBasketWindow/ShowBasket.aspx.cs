/*
 * Runs a five-step checkout wizard for the current user's translation basket inside one ASP.NET
 * Web Forms page. The number of the step on screen travels between postbacks in a "currentStep"
 * attribute on the Next and Back buttons. Next saves what was entered on the current step to the
 * checkout metadata repository and then moves forward. Back only shows the previous step. SetStep
 * resets every tab, panel and button to a default state and then calls one Activate method for the
 * chosen step. Step 2 lists target languages, step 3 fills the project fields, step 4 summarizes
 * the basket, and step 5 drops unselected items and starts project creation in the background.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EPiServer.DataAbstraction;
using EPiServer.Personalization;
using EPiServer.Shell;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.Helpers;
using AldaLio.Connectors.EpiServer.ModalWindows.Components;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.ModalWindows.ShowBasketWindow
{
    /// <summary>
    /// Page_Load assigns TranslationDictionary, Settings and LoggedInUser on every request,
    /// postbacks included, so handlers and step methods that run later in the same request can use
    /// them.
    /// </summary>
    public class ShowBasket : System.Web.UI.Page
    {
        public const int MaxProjectNameLength = 255;
        public const int MaxPoReferenceLength = 40;
        public const int MaxBriefingLength = 3500;

        /// <summary>
        /// ASP.NET assigns these protected fields from the server controls in the page markup whose
        /// IDs match the field names.
        /// </summary>
        protected HtmlHead Head1;
        protected Head Head;
        protected HtmlForm form1;
        protected Header Header;
        protected HtmlGenericControl tabstep1;
        protected HtmlGenericControl tabstep2;
        protected HtmlGenericControl tabstep3;
        protected HtmlGenericControl tabstep4;
        protected HtmlGenericControl tabstep5;
        protected HtmlGenericControl step1;
        protected Step1 ucStep1;
        protected HtmlGenericControl step2;
        protected CheckBox cblSourceLanguage;
        protected RequiredFieldValidatorForCheckBoxLists valTargetLanguagesError;
        protected CheckBoxList cblTargetLanguages;
        protected HtmlGenericControl step3;
        protected DropDownList ddlProduct;
        protected TextBox tbProjectName;
        protected DropDownList ddlTerminology;
        protected DropDownList ddlWorkarea;
        protected TextBox tbPoReference;
        protected DropDownList ddlAccount;
        protected TextBox tbDeliveryDate;
        protected TextBox tbBriefing;
        protected HtmlGenericControl step4;
        protected Label lblValidatedDocuments;
        protected Label lblWordCount;
        protected Label lblSource;
        protected Label lblTarget;
        protected Label lblItemCount;
        protected Label lblItemPaths;
        protected HtmlGenericControl step5;
        protected Button btnBack;
        protected Button btnNext;
        protected Button btnFinish;
        protected Button btnCancel;

        protected ITranslationDictionary TranslationDictionary { get; private set; }
        protected IConnectorSettings Settings { get; private set; }
        protected User LoggedInUser { get; private set; }

        /// <summary>
        /// Stays empty on every request except one that reaches step 5, where it is set to one of
        /// two translated confirmation texts.
        /// </summary>
        protected string ConfirmationText { get; private set; } = string.Empty;


        /// <summary>
        /// Created once per page instance, so each request gets its own repositories. The metadata
        /// repository wraps the shared checkout store together with an EpiUserManager, which ties
        /// the data to the current user.
        /// </summary>
        private readonly ICurrentUserBasketRepository basketRepository = CurrentUserBasketRepositoryFactory.Create();
        private readonly ICurrentUserCheckoutMetadataRepository checkoutMetadataRepository =
            new CurrentUserCheckoutMetadataRepository(CheckoutMetadataRepositoryFactory.Create(), new EpiUserManager());

        /// <summary>
        /// The Page Load event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before any postback button handler, so BtnNextClick, BtnBackClick and SetStep
            // can always rely on these three properties.
            TranslationDictionary = new EpiTranslationDictionary();
            Settings = ConnectorSettingsRepositoryFactory.Create().GetConnectorSettings();
            LoggedInUser = new EpiUserManager().GetCurrentUser();

            // Perform data binding for ASP.NET controls
            valTargetLanguagesError.DataBind();
            tbProjectName.DataBind();
            tbPoReference.DataBind();
            tbDeliveryDate.DataBind();
            tbBriefing.DataBind();
            btnBack.DataBind();
            btnNext.DataBind();
            btnCancel.DataBind();

            // On the first request the wizard opens at step 1 without loading the basket. On
            // postbacks the button handlers choose the step, and the controls keep their values
            // across the postback.
            if (IsPostBack) return;
            SetStep(1, null);
        }


        /// <summary>
        /// The Next Button click handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void BtnNextClick(object sender, EventArgs e)
        {
            // A failing validator, such as the one that requires at least one target language,
            // stops here. The page then renders the same step again with its error message.
            if (!Page.IsValid) return;

            var basket = basketRepository.GetBasket();
            // If any item is not CmsValid, the wizard goes back to step 1 and nothing is saved.
            // All returns true for an empty basket, so an empty basket still advances.
            if (basket.Items.All(item => item.CmsValid))
            {
                // Despite its name, nextStep holds the step currently shown. For example, "2"
                // saves the chosen languages through Persist(2) and then shows step 3.
                var nextStep = int.Parse(btnNext.Attributes["currentStep"]);
                Persist(nextStep);
                SetStep(nextStep + 1, basket);
            }
            else
            {
                SetStep(1, null);
            }
        }

        /// <summary>
        /// The Back Button click handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void BtnBackClick(object sender, EventArgs e)
        {
            var basket = basketRepository.GetBasket();
            
            // Nothing is saved on the way back, so edits made on the current step are not written
            // to the metadata. From step 2, SetStep(1, basket) shows the basket again.
            var currentStep = int.Parse(btnNext.Attributes["currentStep"]);
            SetStep(currentStep - 1, basket);
        }

        private void Persist(int currentstep)
        {
            var projectMetadata = checkoutMetadataRepository.Get();
            // Only steps 2 and 3 write anything. Leaving step 1 or step 4 moves forward without
            // saving.
            switch (currentstep)
            {
                case 2:
                    var selectedMappings = GetSelectedCultureMappings();
                    // When no language is ticked, the saved TargetLanguages stay as they were.
                    // Otherwise they are replaced as a whole, so languages that were unticked are
                    // dropped.
                    if (selectedMappings.Any())
                    {
                        projectMetadata.TargetLanguages = new List<ILanguageMapping>();
                        foreach (var mapping in selectedMappings)
                        {
                            projectMetadata.TargetLanguages.Add(mapping);
                        }
                        checkoutMetadataRepository.Save(projectMetadata);
                    }
                    break;
                case 3:
                    // UpdateProject copies the form values into the loaded metadata object, and
                    // Save then stores that object.
                    UpdateProject(projectMetadata);
                    checkoutMetadataRepository.Save(projectMetadata);
                    break;
            }
        }
        private List<ILanguageMapping> GetSelectedCultureMappings()
        {
            var resultList = new List<ILanguageMapping>();
            var selectedLanguages = cblTargetLanguages.Items.Cast<ListItem>().Where(n => n.Selected).ToList();
            if (!selectedLanguages.Any()) return resultList;

            var targetLanguages = selectedLanguages.Select(item => item.Value).ToList();
            var cultures = Settings.LanguageMappings;

            // Each checkbox value is a CMS language name, set in AddTargetLanguages, so it matches
            // back to a configured mapping by CmsLanguage.Name. The result keeps the order of
            // Settings.LanguageMappings, not the order on screen.
            resultList.AddRange(cultures.Where(mapping => targetLanguages.Contains(mapping.CmsLanguage.Name)));
            return resultList;
        }

        /// <summary>
        /// The Page PreRender event handler.
        /// Used to configure controls on the page.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            // PreRender runs after the click handlers, so the tagline is set on every request
            // whatever step is shown.
            Header.TagLine = TranslationDictionary.Lookup(TranslationDictionaryDomain.Common, "basket");
            
            base.OnPreRender(e);
        }

        /// <summary>
        /// Sets the current step of the Wizard.
        /// </summary>
        /// <param name="step">The step number to set.</param>
        /// <param name="basket">The Cynevex Basket contains the content elements pending translation.</param>
        private void SetStep(int step, IBasket basket)
        {
            //get rid of the active css class for the tab on every postback
            tabstep1.Attributes.Remove("class");
            tabstep2.Attributes.Remove("class");
            tabstep3.Attributes.Remove("class");
            tabstep4.Attributes.Remove("class");
            tabstep5.Attributes.Remove("class");
            //default control states
            btnNext.Text = TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "buttonNext");
            btnNext.Visible = true;
            btnNext.Style.Remove("display");
            btnCancel.Visible = true;
            btnBack.Visible = step != 1;
            btnBack.Attributes.Add("disabled", "disabled");
            btnBack.Style.Remove("display");
            btnFinish.Visible = false;
            btnFinish.Attributes.Add("disabled", "disabled");
            step1.Visible = false;
            step2.Visible = false;
            step3.Visible = false;
            step4.Visible = false;
            step5.Visible = false;
            // The metadata is loaded once here and passed to steps 3 to 5. Step 2 reads it again
            // on its own.
            var projectMetadata = checkoutMetadataRepository.Get();
            // A step number outside 1 to 5 leaves every panel hidden.
            switch (step)
            {
                case 1:
                    ActivateFirstStep();
                    break;
                case 2:
                    ActivateSecondStep(basket);
                    break;
                case 3:
                    ActivateThirdStep(projectMetadata);
                    break;
                case 4:
                    ActivateFourthStep(basket, projectMetadata);
                    break;
                case 5:
                    ActivateFifthStep(basket, projectMetadata);
                    break;
            }

            //Set the current step so that it is accesible for all event handlers
            btnNext.Attributes.Add("currentStep", step.ToString());
            btnBack.Attributes.Add("currentStep", step.ToString());
        }

        /// <summary>
        /// First step contains the basket and list of items pending translation.
        /// </summary>
        private void ActivateFirstStep()
        {
            step1.Visible = true;
            tabstep1.Attributes.Add("class", "active");
        }

        /// <summary>
        /// Second step builds higher-level target language selector.
        /// </summary>
        /// <param name="basket">Cynevex basket</param>
        private void ActivateSecondStep(IBasket basket)
        {
            step2.Visible = true;
            btnBack.Attributes.Remove("disabled");

            //Apply step states to tab
            tabstep1.Attributes.Add("class", "complete");
            tabstep2.Attributes.Add("class", "active");
            btnNext.Attributes.Remove("disabled");

            // The basket's language is the source language of the translation. A name that
            // LanguageHelper cannot load causes the exception below.
            var sourceLanguage = basket.Language.Name;
            var cmsSourceCulture = LanguageHelper.Load(sourceLanguage);

            //The source culture should always exist in the CMS
            if(cmsSourceCulture == null)
                throw new Exception("Source culture could not be found! (" + sourceLanguage + ")");

            cblSourceLanguage.Text = cmsSourceCulture.Name;

            var mapping = Settings.LanguageMappings;
            // Found by CMS language name. AddTargetLanguages uses it to exclude the source
            // language and to disable languages that share its Cynevex language.
            var sourceLanguageMapping =
                mapping.FirstOrDefault(x => x.CmsLanguage.Name == sourceLanguage);
            cblTargetLanguages.Items.Clear();

            // Target languages that were saved earlier, for example before the user went Back, are
            // preselected in the list.
            List<CultureInfo> assignedCultures = new List<CultureInfo>();
            var projectMetadata = checkoutMetadataRepository.Get();

            if(projectMetadata.TargetLanguages != null && projectMetadata.TargetLanguages.Any())
            {
                assignedCultures = projectMetadata.TargetLanguages.Select(m => m.CmsLanguage).ToList();
            }

            AddTargetLanguages(mapping, sourceLanguageMapping, assignedCultures);
        }

        private void AddTargetLanguages(
            IEnumerable<ILanguageMapping> cultures, 
            ILanguageMapping sourceLanguageMapping, 
            IReadOnlyCollection<CultureInfo> assignedCultures)
        {
            List<ListItem> listItems = new List<ListItem>();
            foreach (var cultureInfo in cultures)
            {
                //The source culture cannot be a target
                if (sourceLanguageMapping.CmsLanguage.Name == cultureInfo.CmsLanguage.Name) continue;

                // The text is the display name and the value is the CMS language name, which
                // GetSelectedCultureMappings matches against. An item is disabled when its mapping
                // points to the same Cynevex language as the source. For example, a second CMS
                // culture mapped to the source's Cynevex language is listed but cannot be ticked.
                var li = new ListItem(
                    LanguageHelper.GetLanguageDisplayName(cultureInfo.CmsLanguage.Name),
                    cultureInfo.CmsLanguage.Name)
                    {
                        Selected = assignedCultures.Any(d => d.Equals(cultureInfo.CmsLanguage)),
                        Enabled = sourceLanguageMapping.CynevexLanguage.Name != cultureInfo.CynevexLanguage.Name
                    };

                // Gives the client-side click handler the Cynevex language of each checkbox.
                li.Attributes.Add("data-agitolang", cultureInfo.CynevexLanguage.Name);
                li.Attributes.Add("onclick", "cblTargetLanguageChecked(this);");
                listItems.Add(li);
            }
            // Items are added in order of display name, not in the order of the configured
            // mappings.
            cblTargetLanguages.Items.AddRange(listItems.OrderBy(li => li.Text).ToArray());
        }

        /// <summary>
        /// Third step builds project details fields.
        /// </summary>
        /// <param name="metadata"></param>
        private void ActivateThirdStep(ICheckoutMetadata metadata)
        {
            step3.Visible = true;

            tabstep1.Attributes.Add("class", "complete");
            tabstep2.Attributes.Add("class", "complete");
            tabstep3.Attributes.Add("class", "active");
            btnBack.Attributes.Remove("disabled");

            SetProjectDetails(metadata);
        }

        /// <summary>
        /// Sets the <see cref="ICheckoutMetadata"/> end result.
        /// </summary>
        /// <param name="metadata"><see cref="ICheckoutMetadata"/></param>
        public void SetProjectDetails(ICheckoutMetadata metadata)
        {
            // A null metadata object leaves the controls unchanged, including the dropdowns.
            if (metadata == null) return;

            InitProductDdl(metadata, Settings.ServiceMappings);
            InitTerminologyDdl(metadata, Settings.TerminologyMappings);
            InitWorkareaDdl(metadata, Settings.WorkAreaMappings);
            InitAccountDdl(metadata, Settings.InvoicingAccountMappings);

            // UpdateProject stores the title HTML-encoded, so it is decoded here for display. This
            // round trip keeps the text the user typed.
            if (!string.IsNullOrEmpty(metadata.Title))
            {
                tbProjectName.Text = HttpUtility.HtmlDecode(metadata.Title);
            }
            else
            {
                // When no title is saved, the current date and time, as the current culture
                // formats them, becomes the default project name.
                var projectName = DateTimeOffset.Now.ToString();
                tbProjectName.Text = projectName.Trim();
            }

            tbDeliveryDate.Text = string.Empty;
            // The saved deadline is shown only if it is later than one minute ago. A deadline of
            // 10:00 still shows at 10:00:30, but at 10:02 the field stays empty.
            if (metadata.Deadline.AddMinutes(1) > DateTimeOffset.Now)
            {
                tbDeliveryDate.Text = metadata.Deadline.ToString("g");
            }

            if (!string.IsNullOrEmpty(metadata.Briefing))
            {
                tbBriefing.Text = HttpUtility.HtmlDecode(metadata.Briefing);
            }
        }

        private void InitAccountDdl(ICheckoutMetadata metadata, List<CynevexItemMapping> invoicingAccounts)
        {
            this.InitDdl<CynevexItemMapping>(invoicingAccounts, this.ddlAccount, metadata.AccountId);
        }

        private void InitWorkareaDdl(ICheckoutMetadata metadata, List<CynevexItemMapping> workareaMappings)
        {
            this.InitDdl<CynevexItemMapping>(workareaMappings, this.ddlWorkarea, metadata.WorkAreaId);
        }

        private void InitTerminologyDdl(ICheckoutMetadata metadata, List<CynevexItemMapping> terminologyMappings)
        {
            this.InitDdl<CynevexItemMapping>(terminologyMappings, this.ddlTerminology, metadata.TerminologyId);
        }

        private void InitProductDdl(ICheckoutMetadata metadata, List<CynevexItemMapping> products)
        {
            this.InitDdl<CynevexItemMapping>(products, this.ddlProduct, metadata.ServiceId);
        }

        private void InitDdl<T>(
            List<T> mapping,
            ListControl ddl,
            int? selectedId) where T : CynevexItemMapping
        {
            // The list always starts with a translated placeholder whose value is empty.
            // UpdateProject turns that empty value into 0.
            ddl.Items.Clear();

            var selectItem = new ListItem(
                this.TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "select"),
                string.Empty);
            ddl.Items.Add(selectItem);

            // A null or unmatched selectedId, such as the 0 stored for the placeholder, falls back
            // to the mapping marked IsDefault. If no mapping is marked default, nothing is marked
            // selected.
            var selected = mapping.FirstOrDefault(x => x.CynevexId == selectedId);
            if (selected == null)
            {
                selected = mapping.FirstOrDefault(x => x.IsDefault);
            }

            foreach (var item in mapping)
            {
                var ddlItem = new ListItem
                {
                    Value = item.CynevexId.ToString(),
                    Text = item.Name,
                    Selected = item.Equals(selected)
                };
                ddl.Items.Add(ddlItem);
            }
        }

        /// <summary>
        /// Updates the project.
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        public void UpdateProject(ICheckoutMetadata metadata)
        {
            var productRid = this.ddlProduct.SelectedValue;
            var poRef = this.tbPoReference.Text;
            var projectName = this.tbProjectName.Text;
            var accountRid = this.ddlAccount.SelectedValue;
            var deliveryDate = this.tbDeliveryDate.Text;
            var briefing = this.tbBriefing.Text;
            var terminologyId = this.ddlTerminology.SelectedValue;
            var workareaId = this.ddlWorkarea.SelectedValue;

            // Any value that IsInt rejects, such as the placeholder's empty string, is stored as
            // 0.
            metadata.ServiceId = productRid.IsInt() ? int.Parse(productRid) : 0;
            // The title and briefing are stored HTML-encoded, and SetProjectDetails decodes them
            // when the form is filled again.
            metadata.Title = HttpUtility.HtmlEncode(projectName);
            // The delivery date text is parsed with the culture of the current EPiServer profile.
            metadata.Deadline = DateTimeOffset.Parse(deliveryDate, EPiServerProfile.Current.Culture);
            metadata.Briefing = HttpUtility.HtmlEncode(briefing);
            metadata.TerminologyId = terminologyId.IsInt() ? int.Parse(terminologyId) : 0;
            metadata.WorkAreaId = workareaId.IsInt() ? int.Parse(workareaId) : 0;
            metadata.AccountId = accountRid.IsInt() ? int.Parse(accountRid) : 0;
        }

        private void ActivateFourthStep(IBasket basket, ICheckoutMetadata metadata)
        {
            step4.Visible = true;

            tabstep1.Attributes.Add("class", "complete");
            tabstep2.Attributes.Add("class", "complete");
            tabstep3.Attributes.Add("class", "complete");
            tabstep4.Attributes.Add("class", "active");

            btnBack.Attributes.Remove("disabled");
            btnNext.Attributes.Remove("disabled");
            btnNext.Text = TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "confirm");

            // Counts only items whose runtime type is ValidBasketItem. This one number fills both
            // the validated-documents label and the item-count label.
            var languageVariant = basket.Items.Count(item => item is ValidBasketItem).ToString();

            lblValidatedDocuments.Text = languageVariant;
            // The word count sums every item that implements IValidBasketItem.
            lblWordCount.Text = basket.Items.OfType<IValidBasketItem>()
                .Sum(item => item.WordCount).ToString();

            lblSource.Text = LanguageHelper.GetLanguageDisplayName(basket.Language.Name);

            lblTarget.Text = CreateTargetsText(metadata);

            lblItemCount.Text = languageVariant;

            // Each path is HTML-encoded and followed by a literal break tag, so the label shows
            // one path per line.
            var itemPaths = new StringBuilder();
            
            var repository = DocumentPathResolverFactory.Create();
            foreach (var item in basket.Items.Where(item => item is ValidBasketItem))
            {
                itemPaths.AppendLine(HttpUtility.HtmlEncode(repository.ResolvePath(item.Id, item.Language.CmsLanguage, item.Version)));
                itemPaths.AppendLine("<br/>");
            }

            lblItemPaths.Text = itemPaths.ToString();
        }

        private static string CreateTargetsText(ICheckoutMetadata metadata)
        {
            var result = new StringBuilder();
            var targetLanguages = metadata.TargetLanguages;

            // Target languages are grouped by Cynevex language, and each group becomes one
            // numbered line. For example, mappings A and B on one Cynevex language and C on
            // another give "1: A, B<br/>2: C<br/>", using display names.
            var group = targetLanguages.GroupBy(x => x.CynevexLanguage).ToArray();
            
            for (int i = 0; i < group.Length; i++)
            {
                var grp = group[i];
                if (grp == null) continue;
                result.Append((i + 1) + ": ");
                for (int j = 0; j < grp.Count(); j++)
                {
                    var c = grp.ElementAt(j).CmsLanguage.Name;
                    result.Append(LanguageHelper.GetLanguageDisplayName(c));
                    if (j < grp.Count() - 1)
                    {
                        result.Append(", ");
                    }
                }
                result.AppendLine("<br/>");
            }
            
            return result.ToString();
        }

        private void ActivateFifthStep(IBasket basket, ICheckoutMetadata metadata)
        {
            this.step5.Visible = true;

            this.tabstep1.Attributes.Add("class", "complete");
            this.tabstep2.Attributes.Add("class", "complete");
            this.tabstep3.Attributes.Add("class", "complete");
            this.tabstep4.Attributes.Add("class", "complete");
            this.tabstep5.Attributes.Add("class", "active");

            // Back stays rendered but is hidden with CSS. Next is removed, so the wizard cannot
            // move past step 5.
            this.btnBack.Visible = true;
            this.btnBack.Style.Add("display", "none");
            this.btnCancel.Visible = true;
            this.btnNext.Visible = false;

            // The settings are read again here. A missing configuration throws
            // ConnectorNotConfigured before the basket is changed.
            var settings = ConnectorSettingsRepositoryFactory.Create().GetConnectorSettings();

            if (settings == null)
            {
                throw new ConnectorNotConfigured();
            }

            IApiManager apiManager = new ApiManager(TranslationClientLibraryFactory.Create(ConnectorSettingsRepositoryFactory.Create(), new EpiserverEnvironment()));
            // Items the user did not select are removed from the stored basket before project
            // creation. The updated basket that is returned replaces the one passed in.
            basket = basketRepository.UpdateUserBasket(b => b.RemoveItems(b.Items.Where(i => !i.IsSelected).Select(i => i.Id).ToList()));
            // The valid items are split by the API's maximum number of documents per project. More
            // than one resulting chunk selects the confirmation text for multiple projects.
            var projectsCount = basket.Items.OfType<IValidBasketItem>().ToList().SplitIntoChunksOf(System.Threading.Tasks.Task.Run(() => apiManager.MaxDocumentsPerProject).Result).Count;
            this.ConfirmationText = projectsCount > 1
                ? TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "multipleProjectsCreationHasBeenStarted")
                : TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "projectsCreationHasBeenStarted");

            var createCommand = new ProjectCreateCommand(
                apiManager,
                ProjectRepositoryFactory.Create(),
                ProjectFieldsRepositoryFactory.Create(),
                CheckoutMetadataRepositoryFactory.Create(),
                new TemporaryProjectFactory(),
                AssignmentFactoryFactory.Create(),
                basketRepository,
                new NoOrderingStrategy());

            // Project creation runs on the thread pool and the request does not wait for it, so
            // step 5 shows the confirmation before creation finishes.
            Task.Run(async () => { 
                await createCommand.ExecuteAsync(basket, metadata, false);
            });
        }
    }
}
