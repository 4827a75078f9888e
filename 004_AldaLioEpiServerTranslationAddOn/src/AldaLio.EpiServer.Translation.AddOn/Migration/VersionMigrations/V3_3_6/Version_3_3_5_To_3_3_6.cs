/*
 * Moves the connector's data out of many per-type Dynamic Data Store stores into two stores that
 * each hold JSON text, as the upgrade step to version 3.3.6. Run first wipes stores whose data is
 * not carried over and backs up the ones that are. It then reads every old settings store into one
 * anonymous object and saves it as a single JSON string in "AldaLio.ConnectorSettings". Next it
 * turns each old project into a bag with its id and JSON in "AldaLio.Project", and it wipes the
 * old migratable stores last. The steps share no state besides the stores, so reads and backup
 * must come before that final wipe.
 */
using EPiServer.Data.Dynamic;
using AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings;
using AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings;
using AldaLio.EpiServer.Translation.AddOn.Project;
using AldaLio.Connectors.Core.Migration;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Migration.VersionMigrations.V3_3_6
{
    public class Version_3_3_5_To_3_3_6 : IVersionMigration
    {
        #region Constants

        /// <summary>
        /// Store names that are backed up, read during migration and then wiped; the single-store
        /// constants below repeat these names, so both places must change together.
        /// </summary>
        private static readonly string[] OldMigratableStores =
        {
            // Settings stores
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.Connection",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.GlobalSetting",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiWorkAreaMapping",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiInvoicingAccountMapping",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiTerminologyMapping",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiProductMapping",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiCultureMapping",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedPageType",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedBlockType",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedField",
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedMetadataProperty",

            // Project stores
            "ProjectStorage",
            "AldaLio.EpiServer.Translation.AddOn.Project.ProjectMetadataBlob",
            "AldaLio.EpiServer.Translation.AddOn.Project.AssignmentBlob",
            "AldaLio.EpiServer.Translation.AddOn.Project.TranslatedFieldBlob",
            "AldaLio.EpiServer.Translation.AddOn.Project.TranslatedItemBlob"
        };

        /// <summary>
        /// Stores wiped at the very start without any backup, so their contents are lost on
        /// upgrade.
        /// </summary>
        private static readonly string[] OldNonMigratableStores =
        {
            // Basket-only stores
            "TempProjectStorage",
            "BasketItemStorage",
            "AldaLio.EpiServer.Translation.AddOn.Basket.FieldMetadataBlob",

            // Settings stores
            "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.IncludedFieldType",

            // Metadata store
            "MetadataStorage"
        };

        /// <summary>
        /// Column name for the serialized JSON, used by both the new settings store and the new
        /// project store.
        /// </summary>
        private const string JsonPropertyKey = "Json";
        /// <summary>
        /// Column typed as Guid in the project store; its value comes from the Id member of each
        /// project's JSON object.
        /// </summary>
        private const string ProjectIdPropertyKey = "ProjectId";

        private const string ConnectionSettingsStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.Connection";
        private const string GlobalSettingsStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.GlobalSetting";
        private const string CultureMappingStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiCultureMapping";
        private const string TerminologyMappingStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiTerminologyMapping";
        private const string WorkAreaMappingStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiWorkAreaMapping";
        private const string ProductMappingStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiProductMapping";
        private const string InvoicingAccountMappingStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.EpiInvoicingAccountMapping";

        private const string ExcludedPageTypeStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedPageType";
        private const string ExcludedBlockTypeStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedBlockType";
        private const string ExcludedFieldStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedField";
        private const string ExcludedMetadataPropertyStore = "AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.ExcludedMetadataProperty";

        private const string ProjectStore = "ProjectStorage";
        private const string ProjectMetadataStore = "AldaLio.EpiServer.Translation.AddOn.Project.ProjectMetadataBlob";
        private const string AssignmentStore = "AldaLio.EpiServer.Translation.AddOn.Project.AssignmentBlob";
        private const string TranslatedFieldStore = "AldaLio.EpiServer.Translation.AddOn.Project.TranslatedFieldBlob";
        private const string TranslatedItemStore = "AldaLio.EpiServer.Translation.AddOn.Project.TranslatedItemBlob";

        #endregion

        /// <summary>
        /// Target version of this step, exposed through IVersionMigration.
        /// </summary>
        public Version Version { get; } = new Version(3, 3, 6);

        /// <summary>
        /// The order is fixed: the wipe and backup run before any reads, and DeleteOldStores must
        /// stay last because the migrate steps read the stores it clears.
        /// </summary>
        public void Run()
        {
            // Wipe non-migratable stores
            WipeOldNonMigratableStores();

            // Back up migratable stores before starting
            BackUpOldMigratableStores();

            // Settings and projects are written to separate new stores and do not depend on each
            // other's results.
            MigrateSettingsToNewStore();
            MigrateProjectsToNewStore();
            
            // Delete old stores only
            DeleteOldStores();
        }

        private static void WipeOldNonMigratableStores()
        {
            new StoreWiper().Wipe(OldNonMigratableStores);
        }

        private static void BackUpOldMigratableStores()
        {
            // Backup of the migratable stores, labelled with the source version "3.3.5".
            new StoreBackupCreator().BackUp(OldMigratableStores, "3.3.5");
        }

        private static void MigrateSettingsToNewStore()
        {
            // All settings end up in one anonymous object, so the new settings store holds a
            // single bag for the whole configuration.
            var json = ConvertOldSettingsToJson();
            var bag = CreateNewSettingsBag(json);

            var store = CreateNewSettingsStore();
            store.Save(bag);
        }

        private static dynamic ConvertOldSettingsToJson()
        {
            // Overload choice follows the jsonizer's delegate type: stores holding one record go
            // through the single-entity overload, mapping and exclusion lists through the
            // collection overload. Exclusions are nested so the JSON gets an Exclusions object
            // with four arrays.
            dynamic json = new
            {
                Connection = ConvertToJson<Connection>(ConnectionSettingsStore, EntityJsonizer.JsonizeConnectionSettings),
                GlobalSettings = ConvertToJson<GlobalSetting>(GlobalSettingsStore, EntityJsonizer.JsonizeGlobalSettings),
                CultureMappings = ConvertToJson<EpiCultureMapping>(CultureMappingStore, EntityJsonizer.JsonizeCultureMappings),
                TerminologyMappings = ConvertToJson<EpiTerminologyMapping>(TerminologyMappingStore, EntityJsonizer.JsonizeCynevexItemMappings),
                WorkAreaMappings = ConvertToJson<EpiWorkAreaMapping>(WorkAreaMappingStore, EntityJsonizer.JsonizeCynevexItemMappings),
                ProductMappings = ConvertToJson<EpiProductMapping>(ProductMappingStore, EntityJsonizer.JsonizeCynevexItemMappings),
                InvoicingAccountMappings = ConvertToJson<EpiInvoicingAccountMapping>(InvoicingAccountMappingStore, EntityJsonizer.JsonizeCynevexItemMappings),

                Exclusions = new
                {
                    ExcludedPageTypes = ConvertToJson<ExcludedPageType>(ExcludedPageTypeStore, EntityJsonizer.JsonizeExcludedPageTypes),
                    ExcludedBlockTypes = ConvertToJson<ExcludedBlockType>(ExcludedBlockTypeStore, EntityJsonizer.JsonizeExcludedBlockTypes),
                    ExcludedFields = ConvertToJson<ExcludedField>(ExcludedFieldStore, EntityJsonizer.JsonizeExcludedFields),
                    ExcludedMetadataProperties = ConvertToJson<ExcludedMetadataProperty>(ExcludedMetadataPropertyStore, EntityJsonizer.JsonizeExcludedMetadataPropertyIds)
                }
            };
            return json;
        }

        private static dynamic ConvertToJson<TEntity>(string storeName, Func<TEntity, dynamic> jsonizationMethod)
        {
            // Only the first stored entity is used; if the store is missing or empty,
            // FirstOrDefault gives default(TEntity), so the jsonizer must accept null for
            // reference types.
            var entity = GetAllEntities<TEntity>(storeName).FirstOrDefault();

            var json = jsonizationMethod(entity);

            return json;
        }

        /// <summary>
        /// Collection overload: every entity in the store is handed to the jsonizer, which returns
        /// one JSON object per element.
        /// </summary>
        private static dynamic[] ConvertToJson<TEntity>(string storeName, Func<IEnumerable<TEntity>, dynamic[]> jsonizationMethod)
        {
            var entityCollection = GetAllEntities<TEntity>(storeName);

            var json = jsonizationMethod(entityCollection);

            return json;
        }

        private static IEnumerable<TEntity> GetAllEntities<TEntity>(string storeName)
        {
            var store = DynamicDataStoreFactory.Instance.GetStore(storeName);

            // A store that does not exist yields an empty sequence instead of null, so an install
            // without some old store still migrates, with that part built from no entities.
            var entityCollection = store?.LoadAll<TEntity>() ?? Enumerable.Empty<TEntity>();

            return entityCollection;
        }

        private static PropertyBag CreateNewSettingsBag(object json)
        {
            // Json.NET turns the anonymous object into a string stored under the Json key; no Id
            // is assigned here.
            var bag = new PropertyBag //id field should be set to default 
            {
                [JsonPropertyKey] = JsonConvert.SerializeObject(json)
            };
            return bag;
        }

        private static DynamicDataStore CreateNewSettingsStore()
        {
            // The new settings store has one string column for the whole JSON document.
            var store = DynamicDataStoreFactory.Instance.CreateStore("AldaLio.ConnectorSettings",
                new Dictionary<string, Type>
                {
                    { JsonPropertyKey, typeof(string) }
                });
            return store;
        }

        private static void MigrateProjectsToNewStore()
        {
            // Projects are read from ProjectStorage and turned into a JSON array by the collection
            // overload before bags are built.
            var newProjectBags = CreateNewProjectBags(ConvertToJson<ProjectBlob>(ProjectStore, EntityJsonizer.JsonizeProjects));
            var store = CreateNewProjectStore();

            SaveMigratedProjects(newProjectBags, store);
        }

        private static IReadOnlyCollection<PropertyBag> CreateNewProjectBags(IEnumerable<dynamic> projectJsonCollection)
        {
            // ToList runs the dynamic projection once, so every bag exists before any save begins.
            var projectBags = projectJsonCollection
                .Select(j =>
                {
                    // j.Id is dynamic and resolved at run time; it goes into the Guid-typed
                    // ProjectId column, and the full project JSON is stored alongside it.
                    var projectBag = new PropertyBag
                    {
                        [ProjectIdPropertyKey] = j.Id,
                        [JsonPropertyKey] = JsonConvert.SerializeObject(j)
                    };
                    return projectBag;
                })
                .ToList();

            return projectBags;
        }

        private static DynamicDataStore CreateNewProjectStore()
        {
            var completePropertyNamesAndTypes = new Dictionary<string, Type>
            {
                { ProjectIdPropertyKey, typeof(Guid) },
                { JsonPropertyKey, typeof(string) }
            };
            // Project store with ProjectId for lookup by id and Json for the content.
            var store = DynamicDataStoreFactory.Instance.CreateStore("AldaLio.Project", completePropertyNamesAndTypes);
            return store;
        }

        private static void SaveMigratedProjects(IEnumerable<PropertyBag> projectBags, DynamicDataStore store)
        {
            foreach (var projectBag in projectBags)
            {
                // Each project is saved on its own, so an exception part way through leaves the
                // projects before it saved and the rest missing.
                store.Save(projectBag); //id field should be set to default 
            }
        }

        private static void DeleteOldStores()
        {
            // Wipes the same stores that were backed up earlier, which is why the backup must run
            // first.
            new StoreWiper().Wipe(OldMigratableStores);
        }
    }
}
