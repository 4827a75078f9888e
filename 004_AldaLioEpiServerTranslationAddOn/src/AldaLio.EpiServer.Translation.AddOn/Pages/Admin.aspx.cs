/*
 * Serves the Episerver admin page that edits the connector's saved settings: the connection key,
 * endpoint and demo flag, global project options, which content types, properties and metadata
 * properties are excluded from translation, and mappings to the remote work areas, invoicing
 * accounts, products, terminologies and languages. On the first GET, Page_Load calls LoadSettings,
 * which reads ConnectorSettings from EpiSettingsRepository into the Settings property and binds
 * every control from it. The remote lists and cultures come from an IApiManager built from the
 * stored settings. On Save, SaveSettings runs the validators, rebuilds a complete
 * ConnectorSettings from the control values, stores it and then reloads the page state from the
 * repository.
 */
using EPiServer.DataAbstraction;
using EPiServer.PlugIn;
using EPiServer.Shell.WebForms;
using EPiServer.ServiceLocation;
using EPiServer.UI.Generic;
using AldaLio.Translation.Client;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Helpers;
using AldaLio.EpiServer.Translation.AddOn.Pages.UserControls;
using AldaLio.EpiServer.Translation.AddOn.Settings;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using AldaLio.Connectors.Core;
using CheckBoxList = AldaLio.EpiServer.Translation.AddOn.Pages.UserControls.CheckBoxList;

namespace AldaLio.EpiServer.Translation.AddOn.Pages
{
    /// <summary>
    /// Registers the page as an entry in the Episerver admin menu, loaded from the module folder at
    /// Pages/Admin.aspx.
    /// </summary>
    [GuiPlugIn(Area = PlugInArea.AdminMenu, UrlFromModuleFolder = "Pages/Admin.aspx", DisplayName = "AldaLio Connector", Description = "Aldalio CMS connector")]
    public class Admin : WebFormsBase
    {
        /// <summary>
        /// The key must contain one of two prefixes followed by dash-separated groups of 8, 4, 4, 4
        /// and 12 word characters; Validate_Key only checks IsMatch, so the match can appear
        /// anywhere in the value.
        /// </summary>
        private static readonly Regex KeyRegex = new Regex("(^FULL|DEMO)-\\w{8}-\\w{4}-\\w{4}-\\w{4}-\\w{12}", RegexOptions.Compiled | RegexOptions.Multiline);

        /// <summary>
        /// Control ID of the label in each culture repeater row, shared by
        /// RptCultures_OnItemDataBound, which writes the CMS language ID into it, and
        /// GetSelectedCultureMappings, which reads it back on save.
        /// </summary>
        private const string LblName = "LblName";
        protected ITranslationDictionary TranslationDictionary { get; private set; }
        /// <summary>
        /// Set only by LoadSettings, so on a postback it stays null until SaveSettings reloads it;
        /// CynevexCultures and RptCultures_OnItemDataBound read it and depend on that order.
        /// </summary>
        protected ConnectorSettings Settings { get; private set; }
        /// <summary>
        /// Builds a new manager on each call, and each Load method for the remote lists calls it
        /// separately.
        /// </summary>
        protected IApiManager CreateApiManager()
        {
            return ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());
        }
        
        protected string ConnectorVersion { get; private set; }
        protected bool IsDebug { get; private set; }

        private List<CultureInfo> cynevexCultures;

        /// <summary>
        /// Lazily fetches the remote cultures for the language dropdowns and caches them for this
        /// page instance. An empty result is not treated as cached, so the API is queried again on
        /// the next access.
        /// </summary>
        private List<CultureInfo> CynevexCultures
        {
            get
            {
                if (cynevexCultures == null || !cynevexCultures.Any())
                {
                    var connectionSettings = Settings.ConnectionSettings;
                    // Without an endpoint or with a null or empty key, no remote call is made and
                    // the dropdowns get only their placeholder item.
                    if (connectionSettings?.Endpoint == null || string.IsNullOrEmpty(connectionSettings.Key))
                        cynevexCultures = new List<CultureInfo>();
                    else
                    {
                        var apiManager = CreateApiManager();
                        cynevexCultures = apiManager == null ? new List<CultureInfo>() : apiManager.GetAldaLioCultures();
                    }
                }
                return cynevexCultures;
            }
        }


        private bool testStarted;

        protected TextBox tbConnectionKey;
        protected CustomValidator keyValidator;
        protected TextBox tbConnectionEndpoint;
        protected CustomValidator endpointValidator;
        protected CheckBox cbConnectionDemo;
        protected TextBox tbProjectNamePrefix;
        protected TextBox tbMaxBasketItemsNumber;
        protected CheckBoxList PageTypesCbl;
        protected CheckBoxList BlockTypesCbl;
        protected CheckBoxList PropertiesCbl;
        protected CheckBoxList MetadataPropertyList;
        protected CheckBoxList WorkAreasCbl;
        protected CheckBoxList InvoicingAccountsCbl;
        protected CheckBoxList TerminologiesCbl;
        protected CheckBoxList ProductsCbl;
        protected Repeater RptCultures;
        protected Button SaveBtn;
        protected HiddenField CurrentTab;

        /// <summary>
        /// Assets and checkbox-list headers are added on every request, postbacks included, because
        /// controls added to the header at runtime are not kept between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ConnectorVersion = new EpiserverEnvironment().InformationalConnectorVersion;
            TranslationDictionary = new EpiTranslationDictionary();
            AddAssetsToHead();
            SetCblTexts();

            // Settings are loaded and controls bound only on the first GET; on a postback the
            // posted control values are kept so SaveSettings can read them.
            if (!IsPostBack)
            {
                SaveBtn.Text = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "saveBtn");
                LoadSettings();
                return;
            }
            // Restores the client-side active tab from the posted form so the same tab is shown
            // again after saving.
            CurrentTab.Value = Request.Form[CurrentTab.UniqueID];
        }

        /// <summary>
        /// Ends the response with 401 for any user without admin access before the page lifecycle
        /// continues; in Web Forms Response.End aborts the request, so base.OnPreInit is not
        /// reached for those users.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            if (!EPiServer.Security.PrincipalInfo.HasAdminAccess)
            {
                Response.StatusCode = 401;
                Response.End();
            }
            base.OnPreInit(e);
        }

        protected void SaveBtn_OnClick(object sender, EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Accepts only absolute URIs, because SaveSettings later builds the endpoint with new
        /// Uri(text), which throws on a relative value; for example, a host and path without a
        /// scheme fails here with the localized invalidEndpoint message.
        /// </summary>
        protected void Validate_Endpoint(object source, ServerValidateEventArgs args)
        {
            Uri uri;
            var isCorrect = Uri.TryCreate(args.Value, UriKind.Absolute, out uri);
            if (isCorrect)
            {
                args.IsValid = true;
                return;
            }

            endpointValidator.ErrorMessage = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "invalidEndpoint");
            args.IsValid = false;
        }

        /// <summary>
        /// Sets a localized error message only when the key fails KeyRegex.
        /// </summary>
        protected void Validate_Key(object source, ServerValidateEventArgs args)
        {
            if (KeyRegex.IsMatch(args.Value))
            {
                args.IsValid = true;
                return;
            }

            keyValidator.ErrorMessage = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "invalidKey");
            args.IsValid = false;
        }

        /// <summary>
        /// The first four lists get a header title, a text column and an included-checkbox column.
        /// The four remote mapping lists instead get an available-checkbox column and a radio
        /// column for the default item.
        /// </summary>
        private void SetCblTexts()
        {
            PageTypesCbl.HeaderText = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "pageTypeHeader");
            PageTypesCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            PageTypesCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");
            BlockTypesCbl.HeaderText = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "blockTypeHeader");
            BlockTypesCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            BlockTypesCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");
            PropertiesCbl.HeaderText = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "propertyHeader");
            PropertiesCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            PropertiesCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");
            MetadataPropertyList.HeaderText = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "metadataPropertyHeader");
            MetadataPropertyList.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            MetadataPropertyList.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");
            WorkAreasCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "workArea");
            WorkAreasCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            WorkAreasCbl.RadioColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");
            InvoicingAccountsCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "invoicingAccount");
            InvoicingAccountsCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            InvoicingAccountsCbl.RadioColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");
            TerminologiesCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "terminology");
            TerminologiesCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            TerminologiesCbl.RadioColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");
            ProductsCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "product");
            ProductsCbl.CheckboxColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            ProductsCbl.RadioColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");
        }

        /// <summary>
        /// The relative asset paths are resolved by the browser against the page URL, so they point
        /// into the Assets folder beside Admin.aspx.
        /// </summary>
        private void AddAssetsToHead()
        {
            Page.Header.Controls.Add(new Literal { Text = "<link href=\"Assets/css/bootstrap.css\" type=\"text/css\" rel=\"stylesheet\" />" });
            Page.Header.Controls.Add(new Literal { Text = "<link href=\"Assets/css/style.css\" type=\"text/css\" rel=\"stylesheet\" />" });
            Page.Header.Controls.Add(new Literal { Text = "<script src=\"Assets/js/jquery.min.js\" type=\"text/javascript\" ></script>" });
            Page.Header.Controls.Add(new Literal { Text = "<script src=\"Assets/js/bootstrap.min.js\" type=\"text/javascript\" ></script>" });
        }

        /// <summary>
        /// Settings must be assigned before the Load calls because culture binding and the dropdown
        /// data binding read it.
        /// </summary>
        private void LoadSettings()
        {
            Settings = new EpiSettingsRepository().GetSettings();
            LoadConnectionSettings(Settings);
            LoadGlobalSettings(Settings);
            LoadPropertySettings(Settings);
            LoadCynevexMapSettings(Settings);
        }

        /// <summary>
        /// A missing GlobalSettings section leaves the prefix and basket limit boxes at their
        /// markup defaults.
        /// </summary>
        private void LoadGlobalSettings(ConnectorSettings settings)
        {
            var globalSettings = settings.GlobalSettings;
            if (globalSettings == null)
                return;
            tbProjectNamePrefix.Text = globalSettings.ProjectNamePrefix;
            tbMaxBasketItemsNumber.Text = globalSettings.BasketItemLimit.ToString();
        }

        private void LoadConnectionSettings(ConnectorSettings settings)
        {
            var connectionSettings = settings.ConnectionSettings;
            if (connectionSettings == null)
                return;
            tbConnectionKey.Text = connectionSettings.Key;
            // Shows the endpoint exactly as it was entered, and leaves the box empty when no
            // endpoint is stored.
            tbConnectionEndpoint.Text = connectionSettings.Endpoint?.OriginalString;
            cbConnectionDemo.Checked = connectionSettings.IsDemoMode;
        }

        /// <summary>
        /// The four remote lists are fetched only when both endpoint and key are stored. The
        /// culture repeater is always bound to the enabled CMS languages, and each row's dropdown
        /// then fills from CynevexCultures.
        /// </summary>
        private void LoadCynevexMapSettings(ConnectorSettings settings)
        {
            if (settings.ConnectionSettings?.Endpoint != null && settings.ConnectionSettings.Key != null)
            {
                LoadWorkAreas(settings);
                LoadInvoicingAccounts(settings);
                LoadProducts(settings);
                LoadTerminologies(settings);
            }

            RptCultures.DataSource = LanguageHelper.GetEnabledLanguages();
            RptCultures.DataBind();
        }

        /// <summary>
        /// Lists every remote terminology. An item is checked when a stored mapping has the same
        /// id, and its default radio follows that mapping; for example, with a stored mapping for
        /// id 7 marked default, item 7 shows checked and default, and any unmapped item shows
        /// unchecked and not default.
        /// </summary>
        private void LoadTerminologies(ConnectorSettings settings)
        {
            var apiManager = CreateApiManager();
            var term = apiManager != null ? apiManager.GetAldaLioTerminologies() : new List<Terminology>();

            var items = new List<CheckboxListItemWithDefaultOption>();
            foreach (var terminology in term)
            {
                var mapping = settings.TerminologyMappings.FirstOrDefault(x => x.CynevexId == terminology.Id);
                items.Add(new CheckboxListItemWithDefaultOption(terminology.Id.ToString(), terminology.Name, mapping != null, mapping?.IsDefault ?? false));
            }
            TerminologiesCbl.BindData(items);
        }

        /// <summary>
        /// Same mapping pattern as LoadTerminologies, applied to remote products and
        /// ProductMappings.
        /// </summary>
        private void LoadProducts(ConnectorSettings settings)
        {
            var apiManager = CreateApiManager();
            var prod = apiManager != null ? apiManager.GetAldaLioProducts() : new List<Product>();

            var items = new List<CheckboxListItemWithDefaultOption>();
            foreach (var product in prod)
            {
                var mapping = settings.ProductMappings.FirstOrDefault(x => x.CynevexId == product.Id);
                items.Add(new CheckboxListItemWithDefaultOption(product.Id.ToString(), product.Name, mapping != null, mapping?.IsDefault ?? false));
            }
            ProductsCbl.BindData(items);
        }

        /// <summary>
        /// Same mapping pattern, applied to remote invoicing accounts and InvoicingAccountMappings.
        /// </summary>
        private void LoadInvoicingAccounts(ConnectorSettings settings)
        {
            var apiManager = CreateApiManager();
            var allAccounts = apiManager != null ? apiManager.GetAldaLioInvoicingAccounts() : new List<InvoicingAccount>();

            var items = new List<CheckboxListItemWithDefaultOption>();
            foreach (var account in allAccounts)
            {
                var mapping = settings.InvoicingAccountMappings.FirstOrDefault(x => x.CynevexId == account.Id);
                items.Add(new CheckboxListItemWithDefaultOption(account.Id.ToString(), account.Name, mapping != null, mapping?.IsDefault ?? false));
            }
            InvoicingAccountsCbl.BindData(items);
        }

        /// <summary>
        /// Same mapping pattern, applied to remote work areas and WorkAreaMappings.
        /// </summary>
        private void LoadWorkAreas(ConnectorSettings settings)
        {
            var apiManager = CreateApiManager();
            var allWorkAreas = apiManager != null ? apiManager.GetAldaLioWorkareas() : new List<WorkArea>();

            var items = new List<CheckboxListItemWithDefaultOption>();
            foreach (var workArea in allWorkAreas)
            {
                var mapping = settings.WorkAreaMappings.FirstOrDefault(x => x.CynevexId == workArea.Id);
                items.Add(new CheckboxListItemWithDefaultOption(workArea.Id.ToString(), workArea.Name, mapping != null, mapping?.IsDefault ?? false));
            }
            WorkAreasCbl.BindData(items);
        }

        private void LoadPropertySettings(ConnectorSettings settings)
        {
            var pageTypeRepository = ServiceLocator.Current.GetInstance<PageTypeRepository>();
            var blockTypeRepository = ServiceLocator.Current.GetInstance<BlockTypeRepository>();
            // Materialized to arrays because each sequence is enumerated by more than one of the
            // Load calls below.
            var pageTypes = pageTypeRepository.List().ToArray();
            var blockTypes = blockTypeRepository.List().ToArray();
            // Page and block types are combined so that properties from both kinds appear in one
            // properties list; metadata properties are built from page types only.
            var contentTypes = pageTypes.OfType<ContentType>().Concat(blockTypes);

            LoadPageType(settings, pageTypes);
            LoadBlockType(settings, blockTypes);
            LoadProperties(settings, contentTypes);
            LoadMetadataProperties(pageTypes, settings.FieldSettings.ExcludedMetadataPropertyIds);
        }

        /// <summary>
        /// Although the parameter is named pageTypes, it receives both page and block types. Only
        /// language-specific properties whose data type IsTranslatable are listed, each labelled
        /// with its content type's localized name, a colon and the property display name, and each
        /// is checked unless its ID is in ExcludedFieldIds.
        /// </summary>
        private void LoadProperties(ConnectorSettings settings, IEnumerable<ContentType> pageTypes)
        {

            var items = new List<CheckboxListItem>();
            foreach (var contentType in pageTypes)
            {
                var propertyDefinitions = contentType.PropertyDefinitions;
                var contentTypeName = contentType.LocalizedName;

                var item = propertyDefinitions
                    .Where(p => p.LanguageSpecific && p.Type.DataType.IsTranslatable())
                    .Select(p => new CheckboxListItem(p.ID.ToString(), contentTypeName + ": " + p.TranslateDisplayName(),
                        settings.FieldSettings.ExcludedFieldIds.All(id => id != p.ID)));

                items.AddRange(item);
            }
            PropertiesCbl.BindData(items);
        }

        /// <summary>
        /// Builds one item for every pair of page type and entry in
        /// TranslatableMetadataProperties.All, so 3 page types and 4 metadata properties give 12
        /// items. Each item ID is the MetadataPropertyId's string form, which SaveSettings turns
        /// back with MetadataPropertyId.Parse; the two formats must stay compatible.
        /// </summary>
        private void LoadMetadataProperties(IEnumerable<PageType> pageTypes, IEnumerable<MetadataPropertyId> excludedPropertyIds)
        {
            var items = pageTypes.SelectMany(t => TranslatableMetadataProperties.All
                .Select(p => new { Name = p, DisplayName = PropertyDefinition.TranslateDisplayName(p, t.Name) })
                .Select(p => 
                {
                    var propertyId = new MetadataPropertyId(t.ID, p.Name);
                    return new CheckboxListItem(propertyId.ToString(), string.Format("{0}: {1}", t.LocalizedName, p.DisplayName),
                        !excludedPropertyIds.Contains(propertyId));
                }));

            MetadataPropertyList.BindData(items);
        }

        /// <summary>
        /// The cast to ContentType reads the base ID and Name; a block type is checked unless its
        /// ID is in ExcludedBlockTypeIds.
        /// </summary>
        private void LoadBlockType(ConnectorSettings settings, BlockType[] blockTypes)
        {
            var items = blockTypes.Select(
                    t => new CheckboxListItem(((ContentType)t).ID.ToString(), ((ContentType)t).Name, !settings.FieldSettings.ExcludedBlockTypeIds.Contains(((ContentType)t).ID))).ToList();
            BlockTypesCbl.BindData(items);
        }

        /// <summary>
        /// Same as LoadBlockType, for page types and ExcludedPageTypeIds.
        /// </summary>
        private void LoadPageType(ConnectorSettings settings, IEnumerable<PageType> pageTypes)
        {
            var items = pageTypes.Select(
                    pageType => new CheckboxListItem(((ContentType)pageType).ID.ToString(), ((ContentType)pageType).Name, !settings.FieldSettings.ExcludedPageTypeIds.Contains(((ContentType)pageType).ID))).ToList();
            PageTypesCbl.BindData(items);
        }

        private void SaveSettings()
        {
            // Runs the page validators, including Validate_Key and Validate_Endpoint, and returns
            // early on failure so that an invalid endpoint never reaches new Uri below.
            Validate();
            if (!IsValid)
                return;
            // Only checked remote items become mappings, and each keeps its default flag.
            var workAreaMappings = GetCynevexItemMappings(WorkAreasCbl);
            var invoicingAccountMappings = GetCynevexItemMappings(InvoicingAccountsCbl);
            var productMappings = GetCynevexItemMappings(ProductsCbl);
            var terminologyMappings = GetCynevexItemMappings(TerminologiesCbl);
            // Settings store exclusions, so unchecked items are collected; their IDs are parsed
            // back to ints from the string IDs written at load time.
            var excludedPageIds = PageTypesCbl.GetAllItems()
                .Where(x => !x.IsChecked)
                .Select(x => int.Parse(x.Id));
            var excludedBlockIds =
                BlockTypesCbl.GetAllItems()
                    .Where(x => !x.IsChecked)
                    .Select(x => int.Parse(x.Id));
            var excludedFieldIds =
                PropertiesCbl.GetAllItems().Where(x => !x.IsChecked).Select(x => int.Parse(x.Id));
            var excludedMetadataPropertyIds = MetadataPropertyList.GetAllItems().Where(i => !i.IsChecked).Select(i => MetadataPropertyId.Parse(i.Id));

            // The exclusion sequences are passed still lazy, so they are evaluated when
            // FieldSettings or the repository enumerates them.
            var fieldSettings = new FieldSettings(excludedPageIds, excludedBlockIds, excludedFieldIds, excludedMetadataPropertyIds);

            int maxBasketItemsNumber;
            // A full new ConnectorSettings replaces the stored one. A basket limit that does not
            // parse as an int, such as an empty box or "abc", is saved as 0.
            var newConfig = new ConnectorSettings(
                new ConnectionSettings(
                    tbConnectionKey.Text,
                    new Uri(tbConnectionEndpoint.Text),
                    cbConnectionDemo.Checked
                    ),
                new GlobalSettings(
                    tbProjectNamePrefix.Text,
                    int.TryParse(tbMaxBasketItemsNumber.Text, out maxBasketItemsNumber) ? maxBasketItemsNumber : 0
                    ),
                    GetSelectedCultureMappings(),
                    terminologyMappings,
                    workAreaMappings,
                    productMappings,
                    invoicingAccountMappings,
                    fieldSettings
                );
            new EpiSettingsRepository().SaveSettings(newConfig);

            // Reloads from the repository so the controls show what was actually saved and
            // Settings is set for the rebinding.
            LoadSettings();
        }

        /// <summary>
        /// Casts every item to CheckboxListItemWithDefaultOption, so it only works on the four
        /// lists bound with that type by the remote Load methods. Each checked item becomes a
        /// mapping with its parsed int ID, display name and default flag.
        /// </summary>
        private static List<CynevexItemMapping> GetCynevexItemMappings(CheckBoxList checkBoxList)
        {
            return new List<CynevexItemMapping>(checkBoxList
                                    .GetAllItems()
                                    .Cast<CheckboxListItemWithDefaultOption>()
                                    .Where(x => x.IsChecked)
                                    .Select(x => new CynevexItemMapping(int.Parse(x.Id), x.Name, x.IsDefault)));
        }

        /// <summary>
        /// Reads back one mapping per repeater row whose dropdown has a real selection. Index 0 is
        /// the placeholder added first in DdlCynevexLanguage_OnDataBinding, so SelectedIndex 0 or
        /// -1 skips the row; for example, a row labelled with a CMS language and a chosen remote
        /// culture at index 3 yields a mapping between those two culture names.
        /// </summary>
        private List<CultureMapping> GetSelectedCultureMappings()
        {
            var result = new List<CultureMapping>();

            foreach (RepeaterItem item in RptCultures.Items)
            {
                var ddlCynevexLanguage = (DropDownList)item.FindControl("DdlCynevexLanguage");
                var lblLanguage = (Label)item.FindControl(LblName);

                // Rows missing either control are skipped instead of failing the save.
                if (ddlCynevexLanguage == null || lblLanguage == null || ddlCynevexLanguage.SelectedIndex <= 0) continue;

                result.Add(
                    new CultureMapping(new CultureInfo(lblLanguage.Text), new CultureInfo(ddlCynevexLanguage.SelectedValue)));
            }
            return result;
        }

        /// <summary>
        /// Header, footer and separator rows are skipped because only item and alternating rows
        /// carry a LanguageBranch.
        /// </summary>
        protected void RptCultures_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Item && e.Item.ItemType != ListItemType.AlternatingItem)
                return;

            var languageBranch = (LanguageBranch)e.Item.DataItem;

            var lblLanguage = (Label)e.Item.FindControl(LblName);
            if (lblLanguage == null) return;
            // The label stores the CMS language ID so that GetSelectedCultureMappings can build
            // the CMS CultureInfo from it on save.
            lblLanguage.Text = languageBranch.LanguageID;

            var ddlLanguages = (DropDownList)e.Item.FindControl("DdlCynevexLanguage");
            if (ddlLanguages == null) return;

            // Preselects the stored remote culture by matching the CMS culture name with the
            // branch's LanguageID; rows without a stored mapping keep the placeholder selected.
            var mappingElement = Settings.CultureMappings
                .FirstOrDefault(
                    x =>
                        x.CmsLanguage.Name == languageBranch.LanguageID);

            if (mappingElement != null)
            {
                ddlLanguages.SelectedValue = mappingElement.CynevexLanguage.Name;
            }
        }

        /// <summary>
        /// Fills each row's dropdown with a localized placeholder first, then the remote cultures
        /// sorted by name, using the culture name as both text and value. The placeholder has no
        /// explicit value, so its value equals its text, and it is recognized on save only by its
        /// index 0.
        /// </summary>
        protected void DdlCynevexLanguage_OnDataBinding(object sender, EventArgs e)
        {
            var ddlCynevexLanguages = (DropDownList)sender;
            ddlCynevexLanguages.Items.Add(new ListItem(TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "emptyLanguageSelection")));
            ddlCynevexLanguages.Items.AddRange(
                CynevexCultures.OrderBy(x => x.Name).Select(x => new ListItem(x.Name, x.Name)).ToArray());
        }
    }
}
