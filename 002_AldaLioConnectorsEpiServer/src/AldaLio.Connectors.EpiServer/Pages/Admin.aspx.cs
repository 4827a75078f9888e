/*
 * An EPiServer admin plug-in page that lets an administrator edit the connector's stored settings.
 * These cover the connection key, which remote item IDs (work areas, invoicing accounts, products,
 * terminologies) are enabled and which is the default, CMS-to-remote language mappings, and which
 * block types, properties and page-type metadata properties are excluded. On the first GET,
 * Page_Load calls LoadSettings, which reads the repository into Settings, fills the text boxes and
 * binds each checkbox list and the culture repeater. On a postback the save button validates the
 * inputs, rebuilds a complete settings object from the control state, saves it, and then calls
 * LoadSettings again. Settings is assigned only inside LoadSettings, and the repeater binding and
 * CynevexCultures read it, so they can only run after that call.
 */
using EPiServer;
using EPiServer.DataAbstraction;
using EPiServer.Framework.Localization;
using EPiServer.PlugIn;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using EPiServer.Shell.WebForms;
using AldaLio.Translation.Client;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using EPiServer.Web;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Helpers;
using AldaLio.Connectors.EpiServer.Pages.UserControls;
using AldaLio.Connectors.EpiServer.Settings;
using CheckBoxList = AldaLio.Connectors.EpiServer.Pages.UserControls.CheckBoxList;

namespace AldaLio.Connectors.EpiServer.Pages
{
    /// <summary>
    /// The attribute places the page in the admin configuration menu and resolves its URL relative
    /// to the module folder.
    /// </summary>
    [GuiPlugIn(
        Area = PlugInArea.AdminConfigMenu,
        DisplayName = "AldaLio Connector",
        Description = "Aldalio CMS connector",
        UrlFromModuleFolder = "Pages/Admin.aspx"
    )]
    public class Admin : WebFormsBase
    {
        /// <summary>
        /// Control ID of the label inside each repeater item that holds the CMS language ID;
        /// binding writes to it and saving reads from it, so both must use the same ID.
        /// </summary>
        private const string LblName = "LblName";

        /// <summary>
        /// The ^ anchor applies only to the FULL branch, so DEMO may appear anywhere in a line.
        /// There is no end anchor, so trailing text is accepted, and IsMatch succeeds if any line
        /// matches. For example, DEMO followed by dash-separated groups of 8, 4, 4, 4 and 12 word
        /// characters passes.
        /// </summary>
        private static readonly Regex KeyRegex =
            new Regex(
                @"(^FULL|DEMO)-\w{8}-\w{4}-\w{4}-\w{4}-\w{12}",
                RegexOptions.Compiled | RegexOptions.Multiline
            );

        #region Controls

        protected TextBox tbConnectionKey;
        protected CustomValidator keyValidator;
        protected TextBox tbConnectionEndpoint;
        protected CustomValidator endpointValidator;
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

        #endregion

        #region Protected Fields and Properties

        protected ITranslationDictionary TranslationDictionary { get; private set; }

        protected EpiserverConnectorSettings Settings { get; private set; }

        /// <summary>
        /// Each call builds a new environment and a new client from freshly read repository
        /// settings, so every Load* method gets its own client.
        /// </summary>
        protected IApiManager CreateApiManager()
		{
            var environment = new EpiserverEnvironment();
            return new ApiManager(TranslationClientLibraryFactory.Create(ConnectorSettingsRepositoryFactory.Create(), environment));
		}

        protected string ConnectorVersion { get; private set; }

        protected bool IsDebug { get; private set; }

        #endregion

        #region Cultures

        private List<CultureInfo> cynevexCultures;

		/// <summary>
		/// The remote culture list is fetched at most once per page instance, but an empty result
		/// is not treated as cached, so an empty list from the API is fetched again on the next
		/// access.
		/// </summary>
		private IEnumerable<CultureInfo> CynevexCultures
		{
			get
			{
				if (cynevexCultures != null && cynevexCultures.Any())
				{
					return cynevexCultures;
				}

				var settings = Settings.ConnectionSettings;
				// The API is skipped only when both the endpoint is null and the key is null or
				// empty; if either one is present, the remote call is made.
				if (settings?.Endpoint == null && string.IsNullOrEmpty(settings?.Key))
				{
					cynevexCultures = new List<CultureInfo>();
					return cynevexCultures;
				}

				var apiManager = CreateApiManager();
			    cynevexCultures = apiManager != null ? apiManager.GetAldaLioCultures() : new List<CultureInfo>();
				return cynevexCultures;
			}
		}

		#endregion

		#region CheckBoxList binding methods

		/// <summary>
		/// Runs on every request, so the header texts come from the translation dictionary each
		/// time instead of relying on view state.
		/// </summary>
		private void SetCblTexts()
        {
            BlockTypesCbl.HeaderText =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "blockTypeHeader");
            BlockTypesCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            BlockTypesCbl.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");

            PropertiesCbl.HeaderText = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "propertyHeader");
            PropertiesCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            PropertiesCbl.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");

            MetadataPropertyList.HeaderText =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "metadataPropertyHeader");
            MetadataPropertyList.TextColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "type");
            MetadataPropertyList.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "included");

            WorkAreasCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "workArea");
            WorkAreasCbl.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            WorkAreasCbl.RadioColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");

            InvoicingAccountsCbl.TextColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "invoicingAccount");
            InvoicingAccountsCbl.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            InvoicingAccountsCbl.RadioColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");

            TerminologiesCbl.TextColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "terminology");
            TerminologiesCbl.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            TerminologiesCbl.RadioColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");

            ProductsCbl.TextColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "product");
            ProductsCbl.CheckboxColumnHeader =
                TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "available");
            ProductsCbl.RadioColumnHeader = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "default");
        }

        #endregion

        #region Page actions

        /// <summary>
        /// The version and dictionary are set before anything else because SetCblTexts and the
        /// validators use TranslationDictionary on every request, including postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            ConnectorVersion = new EpiserverEnvironment().InformationalConnectorVersion;
            TranslationDictionary = new EpiTranslationDictionary();
            AddAssetsToHead();
            SetCblTexts();

            // Settings and lists are loaded only on the first GET; on a postback the controls keep
            // their posted and view-state values so SaveSettings can read what the user edited.
            if (!IsPostBack)
            {
                SaveBtn.Text = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "saveBtn");
                LoadSettings();
            }
            else
            {
                // Copies the posted value of the hidden field back into it so the currently
                // selected tab survives the round trip.
                CurrentTab.Value = Request.Form[CurrentTab.UniqueID];
            }
        }

        protected override void OnPreInit(EventArgs e)
        {
            // The check runs in PreInit, before any control or settings work. Response.End stops
            // processing of the rest of the page for users without admin access.
            if (!PrincipalInfo.HasAdminAccess)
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

        #endregion

        #region Add headers to the page

        private void AddAssetsToHead()
        {
            // The header literals are not persisted, so they are added again on every request; the
            // relative paths resolve against the page's own URL.
            Page.Header.Controls.Add(new Literal { Text = "<link href=\"Assets/css/bootstrap.css\" type=\"text/css\" rel=\"stylesheet\" />" });
            Page.Header.Controls.Add(new Literal { Text = "<link href=\"Assets/css/style.css\" type=\"text/css\" rel=\"stylesheet\" />" });
            Page.Header.Controls.Add(new Literal { Text = "<script src=\"Assets/js/jquery.min.js\" type=\"text/javascript\" ></script>" });
            Page.Header.Controls.Add(new Literal { Text = "<script src=\"Assets/js/bootstrap.min.js\" type=\"text/javascript\" ></script>" });
        }

        #endregion

        #region Load settings

        private void LoadSettings()
        {
            var repository = ConnectorSettingsRepositoryFactory.Create();
            // The cast assumes the repository returns the EPiServer-specific settings type; a
            // different type would throw InvalidCastException here.
            Settings = (EpiserverConnectorSettings)repository.GetConnectorSettings();

            LoadConnectionSettings(Settings);
            LoadPropertySettings(Settings);
            LoadCynevexMapSettings(Settings);
        }

        private void LoadConnectionSettings(IConnectorSettings settings)
        {
            var connectionSettings = settings.ConnectionSettings;
            // With no connection settings stored, both text boxes keep their markup values.
            if (connectionSettings == null)
            {
                return;
            }

            tbConnectionKey.Text = connectionSettings.Key;
            tbConnectionEndpoint.Text = connectionSettings.Endpoint?.OriginalString;
        }

        private void LoadCynevexMapSettings(ConnectorSettings settings)
        {
            var connectionSettings = settings.ConnectionSettings;
            // The four remote lists are bound only when both an endpoint and a key are stored. The
            // culture repeater is always bound, and its drop-downs fall back to CynevexCultures.
            if (connectionSettings?.Endpoint != null && connectionSettings.Key != null)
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
        /// Builds one row per terminology returned by the API and joins it to the stored mapping by
        /// ID. Stored mappings whose ID the API no longer returns get no row, so they are dropped
        /// on the next save. The same pattern appears in the three methods below.
        /// </summary>
        private void LoadTerminologies(IConnectorSettings settings)
        {
            IApiManager client = CreateApiManager();
            IReadOnlyCollection<ICynevexItem> terminologies = client != null ? client.GetAldaLioTerminologies() : new List<ICynevexItem>();
            var data = new List<CheckboxListItemWithDefaultOption>();

            foreach (ICynevexItem term in terminologies)
            {
                CynevexItemMapping mapping = settings.TerminologyMappings.FirstOrDefault(x => x.CynevexId == term.Id);
                // A remote item with no stored mapping is shown as unchecked and not the default.
                data.Add(new CheckboxListItemWithDefaultOption(term.Id.ToString(), term.Name, mapping?.IsEnabled ?? false, mapping?.IsDefault ?? false));
            }

            TerminologiesCbl.BindData(data);
        }

        private void LoadProducts(IConnectorSettings settings)
        {
            IApiManager client = CreateApiManager();
            IReadOnlyCollection<ICynevexItem> products = client != null ? client.GetAldaLioServices() : new List<ICynevexItem>();
            var data = new List<CheckboxListItemWithDefaultOption>();

            foreach (ICynevexItem product in products)
            {
                CynevexItemMapping mapping = settings.ServiceMappings.FirstOrDefault(x => x.CynevexId == product.Id);
                data.Add(new CheckboxListItemWithDefaultOption(product.Id.ToString(), product.Name, mapping?.IsEnabled ?? false, mapping?.IsDefault ?? false));
            }

            ProductsCbl.BindData(data);
        }

        private void LoadInvoicingAccounts(IConnectorSettings settings)
        {
            IApiManager client = CreateApiManager();
            IReadOnlyCollection<ICynevexItem> invoicingAccounts = client != null ? client.GetAldaLioInvoicingAccounts() : new List<ICynevexItem>();
            var data = new List<CheckboxListItemWithDefaultOption>();

            foreach (ICynevexItem account in invoicingAccounts)
            {
                CynevexItemMapping mapping = settings.InvoicingAccountMappings.FirstOrDefault(x => x.CynevexId == account.Id);
                data.Add(new CheckboxListItemWithDefaultOption(account.Id.ToString(), account.Name, mapping?.IsEnabled ?? false, mapping?.IsDefault ?? false));
            }

            InvoicingAccountsCbl.BindData(data);
        }

        private void LoadWorkAreas(IConnectorSettings settings)
        {
            IApiManager client = CreateApiManager();
            IReadOnlyCollection<ICynevexItem> workAreas = client != null ? client.GetAldaLioWorkareas() : new List<ICynevexItem>();
            var data = new List<CheckboxListItemWithDefaultOption>();

            foreach (ICynevexItem workArea in workAreas)
            {
                CynevexItemMapping mapping = settings.WorkAreaMappings.FirstOrDefault(x => x.CynevexId == workArea.Id);
                data.Add(new CheckboxListItemWithDefaultOption(workArea.Id.ToString(), workArea.Name, mapping?.IsEnabled ?? false, mapping?.IsDefault ?? false));
            }

            WorkAreasCbl.BindData(data);
        }

        private void LoadPropertySettings(EpiserverConnectorSettings settings)
        {
            var pageTypeRepository = ServiceLocator.Current.GetInstance<PageTypeRepository>();
            var blockTypeRepository = ServiceLocator.Current.GetInstance<BlockTypeRepository>();

            // Only non-system page types are offered, while all block types are. Metadata
            // properties are listed for page types only.
            PageType[] pageTypes = pageTypeRepository.List().Where(p => p.IsNotSystemPageType()).ToArray();
            BlockType[] blockTypes = blockTypeRepository.List().ToArray();
            // OfType widens the page type array to ContentType so that it can be concatenated with
            // the block types.
            IEnumerable<ContentType> contentTypes = pageTypes.OfType<ContentType>().Concat(blockTypes);

            LoadBlockType(settings, blockTypes);
            LoadProperties(settings, contentTypes);
            LoadMetadataProperties(pageTypes, settings.FieldSettings.ExcludedMetadataProperties);
        }

        /// <summary>
        /// Despite the parameter name, this receives both page and block types. Only
        /// language-specific properties whose data type is translatable are listed, labelled as
        /// type name, a colon and the property's display name.
        /// </summary>
        private void LoadProperties(EpiserverConnectorSettings settings, IEnumerable<ContentType> pageTypes)
        {
            var checkBoxListItems = new List<CheckboxListItem>();
            foreach (var pageType in pageTypes)
            {
                PropertyDefinitionCollection definitions = pageType.PropertyDefinitions;
                string localizedName = pageType.LocalizedName;
                IEnumerable<CheckboxListItem> checkboxListItemsGroup =
                   definitions
                        .Where(p => p.LanguageSpecific && p.Type.DataType.IsTranslatable())
                        .Select(p => new CheckboxListItem(
                                    p.ID.ToString(),
                                    localizedName + ": " + p.TranslateDisplayName(),
                                    settings.FieldSettings.ExcludedPageTypePropertyIds.All(id => id != p.ID)
                                       )
                        );

                checkBoxListItems.AddRange(checkboxListItemsGroup);
            }

            PropertiesCbl.BindData(checkBoxListItems);
        }

        private void LoadMetadataProperties(IEnumerable<PageType> pageTypes, IEnumerable<EpiserverContentTypeMetadataProperty> excludedPropertyIds)
        {
            // Builds the cross product of page types and translatable metadata names. For example,
            // 3 page types and 4 metadata names give 12 rows.
            IEnumerable<CheckboxListItem> items =
                pageTypes.SelectMany(t =>
                    TranslatableMetadataProperties.All
                        .Select(p => new
                        {
                            Name = p,
                            DisplayName = PropertyDefinition.TranslateDisplayName(p, t.Name)
                        })
                        .Select(p =>
                        {
                            // The row ID is the string form of this pair, and SaveSettings parses
                            // it back with MetadataPropertyId.Parse, so the two formats must
                            // round-trip.
                            var metaItem = new MetadataPropertyId(t.ID, p.Name);
                            return new CheckboxListItem(
                                metaItem.ToString(),
                                $"{t.LocalizedName}: {p.DisplayName}",
                                !excludedPropertyIds.Contains(new EpiserverContentTypeMetadataProperty(t.ID, p.Name))
                            );
                        }
                    )
                );

            MetadataPropertyList.BindData(items);
        }

        /// <summary>
        /// Block types are labelled with their Name rather than a localized name, and they are
        /// checked unless their ID is in the stored exclusion list.
        /// </summary>
        private void LoadBlockType(EpiserverConnectorSettings settings, BlockType[] blockTypes)
        {
            List<CheckboxListItem> checkboxListItems = blockTypes.Select(t =>
                    new CheckboxListItem(
                        t.ID.ToString(),
                        t.Name,
                        !settings.FieldSettings.ExcludedBlockTypeIds.Contains(t.ID))).ToList();

            BlockTypesCbl.BindData(checkboxListItems);
        }

        #endregion

        #region Save settings

        private void SaveSettings()
        {
            // Runs the key and endpoint validators; any failure leaves the stored settings
            // untouched.
            Page.Validate();
            if (!Page.IsValid)
            {
                return;
            }

            List<CynevexItemMapping> workAreas = GetCynevexItemMappings(WorkAreasCbl);
            List<CynevexItemMapping> invoicingAccounts = GetCynevexItemMappings(InvoicingAccountsCbl);
            List<CynevexItemMapping> products = GetCynevexItemMappings(ProductsCbl);
            List<CynevexItemMapping> terminologies = GetCynevexItemMappings(TerminologiesCbl);
            // Only unchecked rows are stored, as exclusions. The IDs were written as integers when
            // binding, which is why they can be parsed back with Int32.Parse.
            IEnumerable<int> excludedBlockTypeIds =
                BlockTypesCbl.GetAllItems().Where(x => !x.IsChecked).Select(x => Int32.Parse(x.Id));

            IEnumerable<int> excludedFieldIds =
                PropertiesCbl.GetAllItems().Where(x => !x.IsChecked).Select(x => Int32.Parse(x.Id));

            IEnumerable<EpiserverContentTypeMetadataProperty> excludedMetadataPropertyIds =
                MetadataPropertyList.GetAllItems()
                                    .Where(i => !i.IsChecked)
                                    .Select(i => MetadataPropertyId.Parse(i.Id))
                                    .Select(m => new EpiserverContentTypeMetadataProperty(m.PageTypeId, m.MetadataPropertyName));


            var fieldSettings = new EpiserverFieldSettings(
                excludedFieldIds,
                excludedBlockTypeIds,
                excludedMetadataPropertyIds);

            var repository = ConnectorSettingsRepositoryFactory.Create();
            // A complete new settings object replaces the stored one. EnableEpiserverProjects has
            // no control on this page, so it is copied from the currently stored settings to keep
            // its value.
            var connectorSettings =
                new EpiserverConnectorSettings(
                    new ConnectionSettings(tbConnectionKey.Text, new WebConfigConfiguration()),
                    GetSelectedCultureMappings(),
                    terminologies,
                    workAreas,
                    products,
                    invoicingAccounts,
                    fieldSettings,
                    ((EpiserverConnectorSettings)repository.GetConnectorSettings()).EnableEpiserverProjects);

            repository.SaveSettings(connectorSettings);
            // Reloading after the save rebinds every control from what the repository now holds.
            LoadSettings();
        }

        /// <summary>
        /// Every row must be a CheckboxListItemWithDefaultOption, or Cast throws. Only checked rows
        /// become mappings, so the enabled flag passed is always true. The default flag is copied
        /// as is, and nothing here limits how many defaults there are.
        /// </summary>
        private static List<CynevexItemMapping> GetCynevexItemMappings(CheckBoxList checkBoxList)
        {
            return checkBoxList.GetAllItems().Cast<CheckboxListItemWithDefaultOption>()
                .Where(x => x.IsChecked)
                .Select(x => new CynevexItemMapping(Int32.Parse(x.Id), x.Name, x.IsDefault, x.IsChecked))
                .ToList();
        }

        private List<LanguageMapping> GetSelectedCultureMappings()
        {
            var cultureMappings = new List<LanguageMapping>();

            foreach (RepeaterItem item in RptCultures.Items)
            {
                var ddlCynevexLanguage = (DropDownList)item.FindControl("DdlCynevexLanguage");
                var lblName = (Label)item.FindControl(LblName);
                // An index of 0 is the empty-selection entry added in
                // DdlCynevexLanguage_OnDataBinding, so languages left on that entry get no
                // mapping.
                if (ddlCynevexLanguage != null && lblName != null && ddlCynevexLanguage.SelectedIndex > 0) 
                {
                    // Both sides are built from culture names; a name that .NET does not recognise
                    // makes the CultureInfo constructor throw.
                    cultureMappings.Add(new LanguageMapping(new CultureInfo(lblName.Text), new CultureInfo(ddlCynevexLanguage.SelectedValue)));
                }
            }

            return cultureMappings;
        }

        #endregion

        #region Culture list

        protected void RptCultures_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator templates carry no data item and are skipped.
            if (e.Item.ItemType != ListItemType.Item &&
                e.Item.ItemType != ListItemType.AlternatingItem)
            {
                return;
            }

            // The data items come from LanguageHelper.GetEnabledLanguages and are cast to
            // LanguageBranch, so that source must keep returning that type.
            var dataItem = (LanguageBranch)e.Item.DataItem;
            var lblName = (Label)e.Item.FindControl(LblName);
            if (lblName == null)
            {
                return;
            }
            lblName.Text = dataItem.LanguageID;

            var ddlCynevexLanguage = (DropDownList)e.Item.FindControl("DdlCynevexLanguage");
            if (ddlCynevexLanguage == null)
            {
                return;
            }

            // Matching uses the exact culture name, so a stored mapping for a specific culture
            // does not match a neutral language ID with the same prefix. This reads Settings,
            // which is only set when the repeater is bound from LoadSettings.
            ILanguageMapping mapping =
                Settings.LanguageMappings.FirstOrDefault(x => x.CmsLanguage.Name == dataItem.LanguageID);
            if (mapping != null)
            {
                // The drop-down has already been filled by its own DataBinding handler during the
                // item's bind, which runs before ItemDataBound.
                ddlCynevexLanguage.SelectedValue = mapping.CynevexLanguage.Name;
            }
        }

        protected void DdlCynevexLanguage_OnDataBinding(object sender, EventArgs e)
        {
            var ddl = (DropDownList)sender;
            // The first entry's value equals its translated text. Saving treats index 0 as "no
            // mapping" rather than comparing values.
            ddl.Items.Add(new ListItem(TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "emptyLanguageSelection")));
            // The remote cultures are sorted by name, and each name is used as both the text and
            // the value, so SelectedValue can be matched against stored culture names.
            ddl.Items.AddRange(
                CynevexCultures.OrderBy(x => x.Name)
                    .Select(x => new ListItem(x.Name, x.Name))
                    .ToArray()
                );
        }

        #endregion

        #region Validation

        protected void Validate_Endpoint(object source, ServerValidateEventArgs args)
        {
            // Only absolute URIs pass; a relative path such as api/v1 is rejected.
            if (Uri.TryCreate(args.Value, UriKind.Absolute, out var _))
            {
                args.IsValid = true;
                return;
            }

            endpointValidator.ErrorMessage = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "invalidEndpoint");
            args.IsValid = false;
        }

        protected void Validate_Key(object source, ServerValidateEventArgs args)
        {
            // The error message is looked up only when validation fails, so the validator shows
            // the translated text.
            if (KeyRegex.IsMatch(args.Value))
            {
                args.IsValid = true;
                return;
            }

            keyValidator.ErrorMessage = TranslationDictionary.Lookup(TranslationDictionaryDomain.Admin, "invalidKey");
            args.IsValid = false;
        }

        #endregion
    }
}
