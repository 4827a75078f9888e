/*
 * Implements the CMS-side interfaces of the core in memory, so tests can run the real core
 * services without a CMS. Baskets live in a dictionary keyed by owner login, validation answers
 * come from CmsErrors keyed by item id, and settings and storage version are plain fields that the
 * save and update methods overwrite. NewItem and ValidItem build the items the tests put into
 * baskets. TestSettings wraps ConnectorSettings with the connection key "key" and an optional
 * endpoint, so tests can swap the whole settings object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Migration;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Services.Projects;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Tests.Core
{
    // Test double for the CMS side of the core (the interfaces that 002 implements), kept in memory.
    internal class FakeCms : IUserManager, IBasketRepository, ICheckoutMetadataRepository, IConnectorSettingsRepository,
        AldaLio.Connectors.Core.IItemValidator, IFieldFactory, IImageManager, IDocumentPathResolver, IBasketTreeItem,
        ILanguageDisplayNameResolver, IConnectorEnvironment, IStorageVersionRepository, IEndpointConfiguration
    {
        /// <summary>
        /// Maps the CMS culture en-US to the platform culture en-GB; the default settings hold only
        /// this mapping.
        /// </summary>
        public static readonly ILanguageMapping English = new LanguageMapping(new CultureInfo("en-US"), new CultureInfo("en-GB"));

        /// <summary>
        /// Returned as the current user for every call; tests find this user's basket under the
        /// login "editor".
        /// </summary>
        public User Editor = new User("editor", "Ed Itor");
        public Dictionary<string, IBasket> Baskets = new Dictionary<string, IBasket>();
        public Dictionary<string, CmsValidationErrorCode> CmsErrors = new Dictionary<string, CmsValidationErrorCode>();
        public IConnectorSettings Settings = new TestSettings(new[] { English }, null, null);
        /// <summary>
        /// Defaults to port 1 on loopback; CheckoutTests replaces it with the platform process's
        /// Uri.
        /// </summary>
        public Uri Endpoint { get; set; } = new Uri("http://127.0.0.1:1/");
        /// <summary>
        /// The version that MigrationTests expects migrations to run up to and store.
        /// </summary>
        public Version ConnectorVersion { get; set; } = new Version(3, 0, 0);
        public Version StorageVersion = new Version(1, 0, 0);

        /// <summary>
        /// Every item is version 1 with fixed root and page ids, and is English unless another
        /// mapping is passed.
        /// </summary>
        public static Item NewItem(string id, ILanguageMapping language = null) =>
            new Item(new StringId(id), "Page " + id, 1, new StringId("root"), new StringId("page"), language ?? English, DateTimeOffset.Now, DateTimeOffset.Now);

        /// <summary>
        /// Wraps a selected, CMS-valid item as uploaded and valid, with words as its word count.
        /// </summary>
        public static ValidBasketItem ValidItem(string id, int words) =>
            new ValidBasketItem(new UploadedBasketItem(new NonUploadedBasketItem(NewItem(id), CmsValidationErrorCode.NoError, true), 100 + words, new ExportedFieldDescription[0], words));

        public User GetCurrentUser() => Editor;
        public void SaveBasket(IBasket basket) => Baskets[basket.Owner.Login] = basket;
        /// <summary>
        /// An owner with nothing saved gets a fresh empty basket that is not stored, so a read
        /// never returns null.
        /// </summary>
        public IBasket GetBasket(User owner) => Baskets.TryGetValue(owner.Login, out var basket) ? basket : new Basket(owner, new IBasketItem[0], this);
        public IReadOnlyCollection<IBasket> GetAllBaskets() => new List<IBasket>(Baskets.Values);
        public void Save(ICheckoutMetadata metadata) { }
        public ICheckoutMetadata GetMetadataFor(User owner) => new CheckoutMetadata(owner);
        public void DeleteMetadataOf(User owner) { }
        public IConnectorSettings GetConnectorSettings() => Settings;
        public void SaveSettings(IConnectorSettings settings) => Settings = settings;
        /// <summary>
        /// Ids not listed in CmsErrors validate as NoError.
        /// </summary>
        public CmsValidationErrorCode Validate(IItem item) => CmsErrors.TryGetValue(item.Id.ToString(), out var code) ? code : CmsValidationErrorCode.NoError;
        public IReadOnlyCollection<IField> CreateFields(IItem item) => new IField[0];
        public string GetItemIconPath(IItem item) => "/icons/page.png";
        /// <summary>
        /// Builds paths such as "/en-US/5"; the version is ignored.
        /// </summary>
        public string ResolvePath(Id itemId, CultureInfo language, int? version) => "/" + language.Name + "/" + itemId;
        public Uri ResolveUrl(Id itemId, CultureInfo language, int? version) => new Uri("http://cms.local/" + language.Name + "/" + itemId);
        /// <summary>
        /// No item has a parent and every item counts as a tree root.
        /// </summary>
        public IItem GetParentTreeItem(ITreeItem item, ILanguageMapping languageMapping) => null;
        public bool IsTreeRoot(ITreeItem item) => true;
        public string ResolveDisplayName(CultureInfo cmsLanguage) => cmsLanguage.EnglishName;
        public string InformationalConnectorVersion => ConnectorVersion.ToString();
        public string HostName => "EPiServer";
        public string HostVersion => "11";
        public Version GetStorageVersion() => StorageVersion;
        /// <summary>
        /// The migration job writes the new version back here, which is how a second run sees
        /// nothing left to do.
        /// </summary>
        public void UpdateStorageVersion(Version newVersion) => StorageVersion = newVersion;
    }

    /// <summary>
    /// Passes null for the remaining ConnectorSettings arguments, while terminologies and services
    /// come from the test.
    /// </summary>
    internal class TestSettings : ConnectorSettings
    {
        public TestSettings(IEnumerable<ILanguageMapping> languages, IEnumerable<CynevexItemMapping> terminologies, IEnumerable<CynevexItemMapping> services, IEndpointConfiguration endpoint = null)
            : base(new ConnectionSettings("key", endpoint), languages, terminologies, null, services, null)
        {
        }
    }
}
