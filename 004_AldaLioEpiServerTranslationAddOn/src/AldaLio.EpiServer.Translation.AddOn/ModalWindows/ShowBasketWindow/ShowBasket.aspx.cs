/*
 * Runs a five-step modal wizard that turns the current user's translation basket into translation
 * projects. On each request the page rebuilds its dictionary, settings and user. The Next and Back
 * handlers read the step number stored as an attribute on the buttons. Next saves that step's
 * input into the user's ProjectMetadata, and then SetStep resets every tab, button and panel
 * before one Activate method fills the requested step. Step 2 picks target languages, step 3 edits
 * project details, step 4 summarises the valid basket items, and step 5 starts project creation in
 * the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.UI.WebControls;
using EPiServer.Personalization;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.MappingItems;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.TranslationSettings;
using AldaLio.EpiServer.Translation.AddOn.ContentProvider;
using AldaLio.EpiServer.Translation.AddOn.Helpers;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Settings;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;


namespace AldaLio.EpiServer.Translation.AddOn.ModalWindows.ShowBasketWindow
{
    public partial class ShowBasket : System.Web.UI.Page
    {
        #region Constants

        /// <summary>
        /// Being const, these values (255, 40 and 3500) are fixed at compile time and copied into
        /// any assembly that reads them, so changing them needs that code rebuilt too.
        /// </summary>
        public const int MaxProjectNameLength = 255;
        public const int MaxPoReferenceLength = 40;
        public const int MaxBriefingLength = 3500;

        #endregion Constants

        #region Properties

        /// <summary>
        /// Recreated on every request by Page_Load, so it is available to the event handlers and
        /// OnPreRender that run later in the same request.
        /// </summary>
        protected ITranslationDictionary TranslationDictionary { get; private set; }
        /// <summary>
        /// Stays empty until step 5 picks the singular or plural confirmation message.
        /// </summary>
        protected string ConfirmationText { get; private set; } = string.Empty;
        protected ConnectorSettings Settings { get; private set; }
        protected User LoggedInUser { get; private set; }

        #endregion Properties

        #region EventHandlers

        /// <summary>
        /// Dependencies are built before the DataBind calls so any binding expressions on these
        /// controls can use them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.TranslationDictionary = new EpiTranslationDictionary();
            this.Settings = new EpiSettingsRepository().GetSettings();
            this.LoggedInUser = new EpiUserManager().GetCurrentUser();

            valTargetLanguagesError.DataBind();
            tbProjectName.DataBind();
            tbPoReference.DataBind();
            tbDeliveryDate.DataBind();
            tbBriefing.DataBind();
            btnBack.DataBind();
            btnNext.DataBind();
            btnCancel.DataBind();

            // On postbacks the step is left alone here, because the button click handlers decide
            // which step to show next.
            if (!IsPostBack)
            {
                this.SetStep(step: 1);
            }
        }

        protected void BtnNextClick(object sender, EventArgs e)
        {
            if (!this.Page.IsValid)
            {
                return;
            }

            Basket basket = Basket.GetCurrentBasket(
              new EpiUserManager(),
              new EpiBasketRepository());

            // If any basket item has become invalid in the CMS, the wizard restarts at step 1
            // instead of advancing.
            var basketItemsAreValid = basket.Items.All(item => item.CmsValid);
            if (basketItemsAreValid == false)
            {
                // redirect to start step
                this.SetStep(step: 1);
                return;
            }

            // WebControl attributes are kept in view state, so the value that SetStep wrote on the
            // previous request is still present on this postback.
            var nextStep = int.Parse(btnNext.Attributes["currentStep"]);
            // The current step's input is saved before moving on. For example, leaving step 3
            // saves the project details and then shows step 4.
            this.Persist(nextStep);
            this.SetStep(step: nextStep + 1, basket: basket);
        }

        protected void BtnBackClick(object sender, EventArgs e)
        {
            var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
            // Back reads the same step number from btnNext, which SetStep keeps identical to
            // btnBack's attribute. Nothing is persisted here, so edits made on the current step
            // are not saved when going back.
            var previousStep = int.Parse(btnNext.Attributes["currentStep"]);
            var prevStep = previousStep - 1;
            this.SetStep(step: prevStep, basket: basket);
        }

        /// <summary>
        /// Only steps 2 and 3 carry input to save; leaving any other step changes nothing.
        /// </summary>
        private void Persist(int currentstep)
        {
            // save updated metadata
            var metadataRepoFactory = new EpiProjectMetadataRepositoryFactory();
            var repo = ProjectMetadata.GetOrCreate(new EpiUserManager(), metadataRepoFactory);

            switch (currentstep)
            {
                case 2:
                    var targetCultures = this.GetSelectedCultureMappings();
                    // When no language is ticked, the previously saved target list is kept
                    // unchanged rather than cleared.
                    if (targetCultures.Any())
                    {
                        repo.TargetLanguages = new List<string>();
                        foreach (var culture in targetCultures)
                        {
                            repo.TargetLanguages.Add(culture.CmsLanguage.Name);
                        }

                        repo.Save(metadataRepoFactory);
                    }

                    break;
                // Case 3: the project detail fields are copied into the metadata and saved.
                case 2 + 1:
                    this.UpdateProject(repo);
                    repo.Save(metadataRepoFactory);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns mappings in the order of Settings.CultureMappings, not the order of the ticks.
        /// For example, ticking "sv" and "de" with settings ordered en, de, sv gives de, sv.
        /// </summary>
        private List<CultureMapping> GetSelectedCultureMappings()
        {
            var result = new List<CultureMapping>();
            var selectedTargets = this.cblTargetLanguages.Items.Cast<ListItem>().Where(n => n.Selected).ToList();
            if (!selectedTargets.Any())
            {
                return result;
            }

            List<String> targetLanguages = selectedTargets.Select(item => item.Value).ToList();
            List<CultureMapping> cultures = this.Settings.CultureMappings;

            // Ticked values are CMS language names, so a value with no matching mapping in
            // settings is silently dropped.
            result.AddRange(cultures.Where(mapping => targetLanguages.Contains(mapping.CmsLanguage.Name)));

            return result;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // page header
            this.Header.TagLine = this.TranslationDictionary.Lookup(domain: TranslationDictionaryDomain.Common, "basket");
            base.OnPreRender(e);
        }

        #endregion EventHandlers

        #region Methods

        /// <summary>
        /// The basket is needed only for steps 2, 4 and 5, because their Activate methods read
        /// basket.Language or basket.Items. Page_Load calls this with step 1 and no basket.
        /// </summary>
        private void SetStep(int step, Basket basket = null)
        {
            // Every tab class is cleared first, so only the Activate method for the new step
            // decides which tabs show as complete or active.
            this.tabstep1.Attributes.Remove("class");
            this.tabstep2.Attributes.Remove("class");
            this.tabstep3.Attributes.Remove("class");
            this.tabstep4.Attributes.Remove("class");
            this.tabstep5.Attributes.Remove("class");

            // next button
            this.btnNext.Text = this.TranslationDictionary.Lookup(domain: TranslationDictionaryDomain.ShowBasket, "buttonNext");
            this.btnNext.Visible = true;
            this.btnNext.Style.Remove("display");

            // cancel button
            this.btnCancel.Visible = true;

            // back button
            this.btnBack.Visible = step != 1;
            // Back starts disabled, and steps 2 to 4 remove the attribute again.
            this.btnBack.Attributes.Add("disabled", "disabled");
            this.btnBack.Style.Remove("display");

            // finish button
            this.btnFinish.Visible = false;
            btnFinish.Attributes.Add("disabled", "disabled");

            // hide all steps
            this.step1.Visible = false;
            this.step2.Visible = false;
            this.step3.Visible = false;
            this.step4.Visible = false;
            this.step5.Visible = false;

            // get metadata
            var metadataRepoFactory = new EpiProjectMetadataRepositoryFactory();
            var metadata = ProjectMetadata.GetOrCreate(new EpiUserManager(), metadataRepoFactory);

            switch (step)
            {
                case 1:
                    this.ActivateFirstStep();
                    break;
                case 2:
                    this.ActivateSecondStep(basket);
                    break;
                case 3:
                    this.ActivateThirdStep(metadata);
                    break;
                case 4:
                    this.ActivateFourthStep(basket, metadata);
                    break;
                case 5:
                    this.ActivateFifthStep(basket, metadata);
                    break;
                // A step outside 1 to 5 leaves every panel hidden but is still recorded below.
                default:
                    break;
            }

            // store the step, used on next button click
            // to know which step to show
            this.btnNext.Attributes.Add("currentStep", step.ToString());
            this.btnBack.Attributes.Add("currentStep", step.ToString());
        }

        private void ActivateFirstStep()
        {
            this.step1.Visible = true;
            this.tabstep1.Attributes.Add("class", "active");
        }

        private void ActivateSecondStep(Basket basket)
        {
            this.step2.Visible = true;
            this.btnBack.Attributes.Remove("disabled");
            this.tabstep1.Attributes.Add("class", "complete");
            this.tabstep2.Attributes.Add("class", "active");
            this.btnNext.Attributes.Remove("disabled");

            // source culture, cannot change this
            string languageBranch = basket.Language;
            // Loading fails for a basket language the CMS does not know, and the wizard then stops
            // with an exception.
            var sourceCulture = LanguageHelper.Load(languageBranch);
            if (sourceCulture == null)
            {
                throw new Exception("Source culture could not be found! (" + languageBranch + ")");
            }

            this.cblSourceLanguage.Text = sourceCulture.Name;

            List<CultureMapping> cultures = this.Settings.CultureMappings;

            // This mapping can be null if settings have no entry for the basket language.
            // AddTargetLanguages dereferences it, so the source language must be mapped.
            var sourceCultureMapping = cultures.FirstOrDefault(x => x.CmsLanguage.Name == basket.Language);

            // CheckBoxList with selectable target cultures
            this.cblTargetLanguages.Items.Clear();

            var resume = new List<string>();

            var metadataRepoFactory = new EpiProjectMetadataRepositoryFactory();
            var metadata = ProjectMetadata.GetOrCreate(new EpiUserManager(), metadataRepoFactory);
            // Earlier saved targets pre-tick the boxes, so returning to step 2 restores the user's
            // previous choice.
            if (metadata.TargetLanguages != null && metadata.TargetLanguages.Any())
            {
                resume = metadata.TargetLanguages;
            }

            this.AddTargetLanguages(cultures, sourceCultureMapping, resume);
        }

        private void AddTargetLanguages(IEnumerable<CultureMapping> cultures, CultureMapping sourceCultureMapping, List<string> assignedCultures)
        {
            var cultureLanguages = new List<ListItem>();
            foreach (CultureMapping cultureInfo in cultures)
            {
                // Comparison is by CMS language name, so only the basket's exact language is left
                // out of the list.
                if (sourceCultureMapping.CmsLanguage.Name == cultureInfo.CmsLanguage.Name)
                {
                    // dont show source culture as target
                    continue;
                }

                var item = new ListItem(text: LanguageHelper.GetLanguageDisplayName(cultureInfo.CmsLanguage.Name), value: cultureInfo.CmsLanguage.Name);

                item.Selected = assignedCultures.Any(d => d == cultureInfo.CmsLanguage.Name);
                // A culture whose Cynevex language equals the source's is listed but cannot be
                // ticked. For example, if en-GB is the source and both en-GB and en-US map to the
                // same Cynevex language, en-US appears disabled.
                item.Enabled = sourceCultureMapping.CynevexLanguage.Name != cultureInfo.CynevexLanguage.Name; // dont allow same language for both source and target
                item.Attributes.Add("data-agitolang", value: cultureInfo.CynevexLanguage.Name);
                item.Attributes.Add("onclick", "cblTargetLanguageChecked(this);");
                cultureLanguages.Add(item);
            }

            // Items are sorted by display name, not by the order in settings.
            this.cblTargetLanguages.Items.AddRange(cultureLanguages.OrderBy(li => li.Text).ToArray());
        }

        private void ActivateThirdStep(ProjectMetadata metadata)
        {
            this.step3.Visible = true;
            this.tabstep1.Attributes.Add("class", "complete");
            this.tabstep2.Attributes.Add("class", "complete");
            this.tabstep3.Attributes.Add("class", "active");
            this.btnBack.Attributes.Remove("disabled");

            this.SetProjectDetails(metadata);
        }

        public void SetProjectDetails(ProjectMetadata metadata)
        {
            if (metadata == null)
            {
                return;
            }

            // Each dropdown shows the saved id, falls back to the mapping marked default, and
            // otherwise leaves the placeholder first.
            this.InitProductDdl(metadata, this.Settings.ProductMappings);
            this.InitTerminologyDdl(metadata, this.Settings.TerminologyMappings);
            this.InitWorkareaDdl(metadata, this.Settings.WorkAreaMappings);
            this.InitAccountDdl(metadata, this.Settings.InvoicingAccountMappings);

            if (string.IsNullOrEmpty(metadata.PurchaseOrderNumber) == false)
            {
                // UpdateProject stores these texts HTML-encoded, so they are decoded before being
                // shown for editing.
                this.tbPoReference.Text = Server.HtmlDecode(metadata.PurchaseOrderNumber);
            }

            if (string.IsNullOrEmpty(metadata.Title) == false)
            {
                this.tbProjectName.Text = Server.HtmlDecode(metadata.Title);
            }
            else
            {
                var miscellaneousSettings = new EpiTranslationSettingsManager().GetMiscellaneousSettings();
                var prefix = miscellaneousSettings.NamePrefix;
                // One trailing underscore is dropped and a space separates the prefix from the
                // current time. For example, "Web_" gives "Web" followed by a space and the time.
                // Trim removes the leading space when the prefix is empty.
                if (prefix.EndsWith("_"))
                {
                    prefix = prefix.Substring(0, prefix.Length - 1);
                }

                var defaultName = $"{prefix} {DateTimeOffset.Now}";

                this.tbProjectName.Text = defaultName.Trim();
            }

            this.tbDeliveryDate.Text = string.Empty;
            // Only deadlines later than one minute ago are shown, so past dates leave the field
            // empty for a new entry. The "g" short date-time format follows the current thread
            // culture.
            if (metadata.Deadline.AddMinutes(1) > DateTimeOffset.Now)
            {
                this.tbDeliveryDate.Text = metadata.Deadline.ToString("g");
            }

            if (string.IsNullOrEmpty(metadata.Briefing) == false)
            {
                this.tbBriefing.Text = Server.HtmlDecode(metadata.Briefing);
            }
        }

        private void InitAccountDdl(ProjectMetadata metadata, List<CynevexItemMapping> invoicingAccounts)
        {
            this.InitDdl(invoicingAccounts, this.ddlAccount, metadata.AccountId);
        }

        private void InitWorkareaDdl(ProjectMetadata metadata, List<CynevexItemMapping> workareaMappings)
        {
            this.InitDdl(workareaMappings, this.ddlWorkarea, metadata.WorkAreaId);
        }

        private void InitTerminologyDdl(ProjectMetadata metadata, List<CynevexItemMapping> terminologyMappings)
        {
            this.InitDdl(terminologyMappings, this.ddlTerminology, metadata.TerminologyId);
        }

        private void InitProductDdl(ProjectMetadata metadata, List<CynevexItemMapping> products)
        {
            this.InitDdl(products, this.ddlProduct, metadata.ProductId);
        }

        /// <summary>
        /// The first entry is a placeholder with an empty value. When nothing matches the saved id
        /// or IsDefault, no item is flagged and the placeholder stays first.
        /// </summary>
        private void InitDdl<T>(List<T> mapping, ListControl ddl, int? selectedId)
            where T : CynevexItemMapping
        {
            ddl.Items.Clear();
            ListItem choose = new ListItem(this.TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "select"), string.Empty);
            ddl.Items.Add(choose);

            // A stored id of 0, which UpdateProject writes for the placeholder, normally matches
            // no mapping, so the default mapping is chosen instead.
            T selected = mapping.FirstOrDefault(x => x.CynevexId == selectedId);
            if (selected == null)
            {
                selected = mapping.FirstOrDefault(x => x.IsDefault);
            }

            foreach (T item in mapping)
            {
                ListItem li = new ListItem()
                {
                    Value = item.CynevexId.ToString(),
                    Text = item.Name,
                    Selected = ((CynevexItemMapping)item).Equals(selected)
                };
                ddl.Items.Add(li);
            }
        }

        /// <summary>
        /// Copies the step 3 form back into the metadata without saving it; Persist calls Save
        /// afterwards.
        /// </summary>
        public void UpdateProject(ProjectMetadata metadata)
        {
            string productId = this.ddlProduct.SelectedValue;
            string poReference = this.tbPoReference.Text;
            string projectName = this.tbProjectName.Text;
            string account = this.ddlAccount.SelectedValue;
            string deliveryDate = this.tbDeliveryDate.Text;
            string briefing = this.tbBriefing.Text;
            string terminology = this.ddlTerminology.SelectedValue;
            string workarea = this.ddlWorkarea.SelectedValue;

            // Non-numeric selections, such as the empty placeholder value, are stored as 0.
            metadata.ProductId = productId.IsInt() ? int.Parse(productId) : 0;
            metadata.PurchaseOrderNumber = Server.HtmlEncode(poReference);
            metadata.Title = Server.HtmlEncode(projectName);
            // Parse throws on empty or unreadable text. This step therefore succeeds only with a
            // date readable in the editor's profile culture, which may differ from the culture
            // used to show it.
            metadata.Deadline = DateTimeOffset.Parse(deliveryDate, EPiServerProfile.Current.Culture);
            metadata.Briefing = Server.HtmlEncode(briefing);
            metadata.TerminologyId = terminology.IsInt() ? int.Parse(terminology) : 0;
            metadata.WorkAreaId = workarea.IsInt() ? int.Parse(workarea) : 0;
            metadata.AccountId = account.IsInt() ? int.Parse(account) : 0;
        }

        private void ActivateFourthStep(Basket basket, ProjectMetadata metadata)
        {
            this.step4.Visible = true;
            this.tabstep1.Attributes.Add("class", "complete");
            this.tabstep2.Attributes.Add("class", "complete");
            this.tabstep3.Attributes.Add("class", "complete");
            this.tabstep4.Attributes.Add("class", "active");
            this.btnBack.Attributes.Remove("disabled");
            this.btnNext.Attributes.Remove("disabled");
            // On the summary step the Next button is relabelled to confirm, because the next step
            // starts the projects.
            this.btnNext.Text = this.TranslationDictionary.Lookup(domain: TranslationDictionaryDomain.ShowBasket, "confirm");
            // Only ValidBasketItem instances are counted, summed and listed, so other basket items
            // are left out of the summary.
            var itemCount = basket.Items.Count(item => item is ValidBasketItem);
            var itemCountText = itemCount.ToString();
            this.lblValidatedDocuments.Text = itemCountText;
            this.lblWordCount.Text = basket.Items.Where(item => item is ValidBasketItem)
                .Sum(item => item.CalculateWordCount(new EpiItemManager(epiContentRepository))).ToString();

            this.lblSource.Text = LanguageHelper.GetLanguageDisplayName(basket.Language);
            this.lblTarget.Text = CreateTargetsText(metadata);

            this.lblItemCount.Text = itemCountText;

            var builder = new StringBuilder();
            // Paths are joined with HTML line breaks for display in the label.
            foreach (ValidBasketItem item in basket.Items.Where(item => item is ValidBasketItem))
            {
                builder.AppendLine(item.Path);
                builder.AppendLine(value: "<br/>");
            }

            this.lblItemPaths.Text = builder.ToString();
        }

        /// <summary>
        /// Builds one numbered line per Cynevex culture, listing the CMS languages that map to it.
        /// For example, targets de-DE and de-AT on one Cynevex culture and fr-FR on another give
        /// "1: " with both German display names, then "2: " with the French one.
        /// </summary>
        private static string CreateTargetsText(ProjectMetadata metadata)
        {
            var result = new StringBuilder();
            var settingsManger = new EpiTranslationSettingsManager();
            var cultures = settingsManger.GetCultureMappings().ToList();
            var translationLanguageGroup = metadata.TargetLanguages.Select(
                    targetLanguage => cultures.FirstOrDefault(cultureMapping => cultureMapping.CmsCulture.Name == targetLanguage))
                .Where(mapping => mapping != null)
                .GroupBy(x => x.CynevexCulture).ToArray();

            for (var i = 0; i < translationLanguageGroup.Length; i++)
            {
                var group = translationLanguageGroup[i];
                if (group != null)
                {
                    result.Append(i + 1 + ": ");
                    for (var j = 0; j < group.Count(); j++)
                    {
                        var languageName = group.ElementAt(j).CmsCulture.Name;
                        result.Append(LanguageHelper.GetLanguageDisplayName(languageName));

                        if (j < group.Count() - 1)
                        {
                            result.Append(value: ", ");
                        }
                    }
                    result.AppendLine(value: "<br/>");
                }
            }

            return result.ToString();
        }

        private void ActivateFifthStep(Basket basket, ProjectMetadata metadata)
        {
            this.step5.Visible = true;
            this.tabstep1.Attributes.Add("class", "complete");
            this.tabstep2.Attributes.Add("class", "complete");
            this.tabstep3.Attributes.Add("class", "complete");
            this.tabstep4.Attributes.Add("class", "complete");
            this.tabstep5.Attributes.Add("class", "active");
            // Back stays rendered on the server but is hidden through CSS, and Next is removed, so
            // the final step offers no way forward.
            this.btnBack.Visible = true;
            this.btnBack.Style.Add("display", "none");
            this.btnCancel.Visible = true;
            this.btnNext.Visible = false;

            var apiManager = ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());

            // Project creation cannot start without a configured API manager, so the final step
            // fails with this exception.
            if (apiManager == null)
            {
                throw new ConnectorNotConfiguredException();
            }

            //UI feedback task
            int numberOfProjectsToStart = Task.Run(async () => await basket.CalculateProjectsCount(apiManager)).Result;
            this.ConfirmationText = numberOfProjectsToStart > 1 ? this.TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "multipleProjectsCreationHasBeenStarted") : this.TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowBasket, "projectsCreationHasBeenStarted");

            //Work task
            var epiProjectRepository = new EpiProjectRepository();
            var metadataRepoFactory = new EpiProjectMetadataRepositoryFactory();

            var projectCreateCommand = new ProjectCreateCommand(apiManager, epiProjectRepository, metadataRepoFactory, new EpiItemManager(epiContentRepository));

            // Creation runs on the thread pool and is not awaited, so the response returns at
            // once. Its outcome and any exception never reach this page.
            _ = Task.Run(async () =>
            {
                await projectCreateCommand.ExecuteAsync(basket, metadata, new EpiTranslationSettingsManager().GetMiscellaneousSettings().EnableDemoMode);
            });
        }

        /// <summary>
        /// Built once when the page instance is created, using services from the EPiServer service
        /// locator. Steps 4 and 5 share it through their item managers.
        /// </summary>
        private readonly EpiContentRepository epiContentRepository = new EpiContentRepository(ServiceLocator.Current.GetInstance<EPiServer.IContentLoader>(),
            ServiceLocator.Current.GetInstance<EPiServer.Core.IContentVersionRepository>());

        #endregion Methods
    }
}
