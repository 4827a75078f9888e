/*
 * Moves connector data from many per-entity dynamic data stores into two JSON-based stores.
 * "AldaLio.ConnectorSettings" gets one row holding all settings as a single JSON string.
 * "AldaLio.Project" gets one row per project, keyed by a Guid project id. Run wipes stores that
 * are not carried over, backs up the carried-over ones under the label "3.3.5", writes settings
 * and then projects, and finally wipes the old carried-over stores. Reading must happen before
 * that final wipe, and the backup must happen before any wipe. The migrationResult field collects
 * a text report, with one line appended per step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Data.Dynamic;
using Newtonsoft.Json;
using AldaLio.Connectors.Core.Migration;
using AldaLio.Connectors.EpiServer.Business.Entities.Settings;
using AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings;
using AldaLio.Connectors.EpiServer.Project;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_6
{
    public class Version_3_3_5_To_3_3_6 : IVersionMigration
    {
        /// <summary>
        /// Column names shared by both new stores; the later 3.3.7 and 3.3.8 migrations read the
        /// same "Json" column.
        /// </summary>
        private const string JsonPropertyKey = "Json";
        private const string ProjectIdPropertyKey = "ProjectId";
        
        /// <summary>
        /// Names of the old per-entity stores that are read, backed up and then wiped.
        /// </summary>
        private const string ConnectionSettingsStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.Connection";
        private const string GlobalSettingsStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.GlobalSetting";
        private const string CultureMappingStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.EpiCultureMapping";
        private const string TerminologyMappingStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.EpiTerminologyMapping";
        private const string WorkAreaMappingStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.EpiWorkAreaMapping";
        private const string ProductMappingStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.EpiProductMapping";
        private const string InvoicingAccountMappingStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.EpiInvoicingAccountMapping";
        private const string ExcludedPageTypeStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.ExcludedPageType";
        private const string ExcludedBlockTypeStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.ExcludedBlockType";
        private const string ExcludedFieldStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.ExcludedField";
        private const string ExcludedMetadataPropertyStore = "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.ExcludedMetadataProperty";
        private const string ProjectStore = "ProjectStorage";
        private const string ProjectMetadataStore = "AldaLio.Connectors.EpiServer.Project.ProjectMetadataBlob";
        private const string AssignmentStore = "AldaLio.Connectors.EpiServer.Project.AssignmentBlob";
        private const string TranslatedFieldStore = "AldaLio.Connectors.EpiServer.Project.TranslatedFieldBlob";
        private const string TranslatedItemStore = "AldaLio.Connectors.EpiServer.Project.TranslatedItemBlob";
        
        public Version TargetVersion { get; } = new Version(3, 3, 6);
        
        /// <summary>
        /// These stores are first backed up, then read into the new stores, then wiped by
        /// DeleteOldStores.
        /// </summary>
        private static readonly string[] OldMigratableStores =
        {
            ConnectionSettingsStore,
            GlobalSettingsStore,
            WorkAreaMappingStore,
            InvoicingAccountMappingStore,
            TerminologyMappingStore,
            ProductMappingStore,
            CultureMappingStore,
            ExcludedPageTypeStore,
            ExcludedBlockTypeStore,
            ExcludedFieldStore,
            ExcludedMetadataPropertyStore,
            ProjectStore,
            ProjectMetadataStore,
            AssignmentStore,
            TranslatedFieldStore,
            TranslatedItemStore,
        };
        
        /// <summary>
        /// These stores are wiped without a backup, so their contents do not survive this
        /// migration.
        /// </summary>
        private static readonly string[] OldNonMigratableStores =
        {
            "TempProjectStorage",
            "BasketItemStorage",
            "AldaLio.Connectors.EpiServer.Basket.FieldMetadataBlob",
            "AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings.IncludedFieldType",
            "MetadataStorage",
        };
        
        /// <summary>
        /// Instance state: each step appends a line, so running Run twice on the same instance
        /// would repeat the lines.
        /// </summary>
        private string migrationResult = "Migration results to version 3.3.6";

        public string Run()
        {
            WipeOldNonMigratableStores();
            BackUpOldMigratableStores();
            
            // Settings and projects are read from the old stores here, so these calls must stay
            // between the backup and DeleteOldStores.
            MigrateSettingsToNewStore();
            MigrateProjectsToNewStore();
            DeleteOldStores();
            
            return migrationResult;
        }

        private static void WipeOldNonMigratableStores()
        {
            var wiper = new StoreWiper();
            wiper.Wipe(OldNonMigratableStores);
        }

        private static void BackUpOldMigratableStores()
        {
            var backupCreator = new StoreBackupCreator();
            backupCreator.BackUp(OldMigratableStores, "3.3.5");
        }

        private void MigrateSettingsToNewStore()
        {
            var jsonObject = ConvertOldSettingsToJson();
            var newSettingsBag = CreateNewSettingsBag(jsonObject);
            var newSettingsStore = CreateNewSettingsStore();
            
            newSettingsStore.Save(newSettingsBag);
            migrationResult += $"\nConnector settings migrated";
        }

        /// <summary>
        /// Which ConvertToJson overload is used depends on each jsonizer's signature. A
        /// single-entity jsonizer receives only the first entity of its store, and a collection
        /// jsonizer receives all of them. The four item-mapping stores share one jsonizer.
        /// </summary>
        private static dynamic ConvertOldSettingsToJson()
        {
            var connectionSettings = ConvertToJson<Connection>(storeName: ConnectionSettingsStore, EntityJsonizer.JsonizeConnectionSettings);
            var globalSettings = ConvertToJson<GlobalSetting>(storeName: GlobalSettingsStore, EntityJsonizer.JsonizeGlobalSettings);
            var cultureMappings = ConvertToJson<EpiCultureMapping>(storeName: CultureMappingStore, EntityJsonizer.JsonizeCultureMappings);
            var terminologyMappings = ConvertToJson<EpiTerminologyMapping>(storeName: TerminologyMappingStore, EntityJsonizer.JsonizeCynevexItemMappings);
            var workAreaMappings = ConvertToJson<EpiWorkAreaMapping>(storeName: WorkAreaMappingStore, EntityJsonizer.JsonizeCynevexItemMappings);
            var productMappings = ConvertToJson<EpiProductMapping>(storeName: ProductMappingStore, EntityJsonizer.JsonizeCynevexItemMappings);
            var invoicingAccountMappings = ConvertToJson<EpiInvoicingAccountMapping>(storeName: InvoicingAccountMappingStore, EntityJsonizer.JsonizeCynevexItemMappings);
            
            var excludedPageTypes = ConvertToJson<ExcludedPageType>(storeName: ExcludedPageTypeStore, EntityJsonizer.JsonizeExcludedPageTypes);
            var excludedBlockTypes = ConvertToJson<ExcludedBlockType>(storeName: ExcludedBlockTypeStore, EntityJsonizer.JsonizeExcludedBlockTypes);
            var excludedFields = ConvertToJson<ExcludedField>(storeName: ExcludedFieldStore, EntityJsonizer.JsonizeExcludedFields);
            var excludedMetadataProperties = ConvertToJson<ExcludedMetadataProperty>(storeName: ExcludedMetadataPropertyStore, EntityJsonizer.JsonizeExcludedMetadataPropertyIds);

            // With default serializer settings, these member names become the JSON keys of the
            // settings document.
            return new
            {
                connectionSettings,
                globalSettings,
                cultureMappings,
                terminologyMappings,
                workAreaMappings,
                productMappings,
                invoicingAccountMappings,
                excludedPageTypes,
                excludedBlockTypes,
                excludedFields,
                excludedMetadataProperties
            };
        }

        /// <summary>
        /// If the store is missing or empty, FirstOrDefault gives default(TEntity), null for a
        /// class, and that value is still handed to the jsonizer.
        /// </summary>
        private static dynamic ConvertToJson<TEntity>(string storeName, Func<TEntity, dynamic> jsonizationMethod)
        {
            var entity = GetAllEntities<TEntity>(storeName).FirstOrDefault();
            return jsonizationMethod.Invoke(entity);
        }
        
        private static dynamic[] ConvertToJson<TEntity>(string storeName, Func<IEnumerable<TEntity>, dynamic[]> jsonizationMethod)
        {
            var entities = GetAllEntities<TEntity>(storeName);
            return jsonizationMethod.Invoke(entities);
        }

        /// <summary>
        /// A store that does not exist is treated as empty through the null-conditional call, so a
        /// missing old store migrates as no entities instead of failing.
        /// </summary>
        private static IEnumerable<TEntity> GetAllEntities<TEntity>(string storeName)
        {
            var projectJsonStore = DynamicDataStoreFactory.Instance.GetStore(storeName);
            return projectJsonStore?.LoadAll<TEntity>() ?? Enumerable.Empty<TEntity>();
        }
        
        /// <summary>
        /// The whole settings object is stored as one serialized string under the "Json" column.
        /// </summary>
        private static PropertyBag CreateNewSettingsBag(object json)
        {
            return new PropertyBag
            {
                [JsonPropertyKey] = JsonConvert.SerializeObject(json)
            };
        }

        private static DynamicDataStore CreateNewSettingsStore()
        {
            var columnDefinitions = new Dictionary<string, Type>
            {
                [JsonPropertyKey] = typeof(string)
            };
            // This store name must match the name the 3.3.7 migration opens to read settings.
            return DynamicDataStoreFactory.Instance.CreateStore("AldaLio.ConnectorSettings", columnDefinitions);
        }
        
        private void MigrateProjectsToNewStore()
        {
            var oldProjectJsons = ConvertToJson<ProjectBlob>(storeName: ProjectStore, EntityJsonizer.JsonizeProjects);
            var newProjectBags = CreateNewProjectBags(oldProjectJsons);
            var newProjectStore = CreateNewProjectStore();

            SaveMigratedProjects(newProjectBags, newProjectStore);
        }
        
        /// <summary>
        /// Each project becomes a bag with its Id read dynamically into ProjectId and its full JSON
        /// serialized into the "Json" column. ToList materializes the bags, so the dynamic
        /// conversion runs once, before anything is saved.
        /// </summary>
        private static IReadOnlyCollection<PropertyBag> CreateNewProjectBags(IEnumerable<dynamic> projectJsonCollection)
        {
            return projectJsonCollection.Select(j =>
            {
                var bag = new PropertyBag
                {
                    [ProjectIdPropertyKey] = j.Id,
                    [JsonPropertyKey] = JsonConvert.SerializeObject(j)
                };
                return bag;
            }).ToList();
        }

        private static DynamicDataStore CreateNewProjectStore()
        {
            // ProjectId is typed Guid, so each project's Id value has to fit that column.
            var columnDefinitions = new Dictionary<string, Type>
            {
                [ProjectIdPropertyKey] = typeof(Guid),
                [JsonPropertyKey] = typeof(string)
            };
            return DynamicDataStoreFactory.Instance.CreateStore("AldaLio.Project", columnDefinitions);
        }

        /// <summary>
        /// Exceptions from Save are not caught here, so a failing save leaves Run before the report
        /// line is appended.
        /// </summary>
        private void SaveMigratedProjects(IEnumerable<PropertyBag> projectBags, DynamicDataStore store)
        {
            var successfulProjectMigrations = 0;
            var totalProjects = projectBags.Count();

            foreach (var projectBag in projectBags)
            {
                store.Save(projectBag);
                successfulProjectMigrations++;
            }
            migrationResult += $"\nMigrated {successfulProjectMigrations} out of {totalProjects} projects.";
        }
        
        /// <summary>
        /// Runs last, after the new stores are saved. The old data then remains only in the backups
        /// made at the start.
        /// </summary>
        private static void DeleteOldStores()
        {
            var wiper = new StoreWiper();
            wiper.Wipe(OldMigratableStores);
        }
    }
}
