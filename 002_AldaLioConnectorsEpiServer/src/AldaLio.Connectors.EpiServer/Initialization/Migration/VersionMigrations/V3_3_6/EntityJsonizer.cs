/*
 * Turns settings and project entities read from the EPiServer Dynamic Data Store into anonymous
 * objects with lower-case members, ready for JSON serialization. Top-level collections run through
 * JsonizeValid, which drops items that fail a validator, logs a warning for each dropped item and
 * maps the rest. Nested parts of an accepted project go through JsonizeAll without filtering. The
 * mapping methods rely on their validator having passed, for example when they read .Value on
 * nullable IDs. A null collection yields an empty array, error texts are reduced to a fixed key,
 * and dates become ISO 8601 strings with a Central European offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.EpiServer.Business.Entities.Settings;
using AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings;
using AldaLio.Connectors.EpiServer.Project;
using Newtonsoft.Json;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_6
{
    public static class EntityJsonizer
    {
        private const int DefaultBasketItemLimit = 5000;

        /// <summary>
        /// A null connection gives a null key and endpoint and demoMode false.
        /// </summary>
        public static object JsonizeConnectionSettings(Connection connectionSettings)
            => new {
                key = connectionSettings?.Key,
                endpoint = connectionSettings?.Endpoint,
                demoMode = connectionSettings?.DemoMode ?? false
            };

        /// <summary>
        /// The null-or-0 pattern also matches when globalSettings itself is null, so the else
        /// branch runs only with a non-null instance. A stored 0 or null becomes 5000, while 200
        /// stays 200.
        /// </summary>
        public static object JsonizeGlobalSettings(GlobalSetting globalSettings)
            => new {
                projectNamePrefix = globalSettings?.ProjectNamePrefix,
                basketItemLimit = globalSettings?.MaximumBasketItems is null or 0
                                     ? DefaultBasketItemLimit
                                     : globalSettings.MaximumBasketItems,
            };

        /// <summary>
        /// Mappings missing either language are dropped and logged, because JsonizeCultureMapping
        /// reads Name on both.
        /// </summary>
        public static object[] JsonizeCultureMappings(IEnumerable<EpiCultureMapping> cultureMappings)
            => JsonizeValid(cultureMappings,
                            IsValidCultureMapping,
                            JsonizeCultureMapping);

        /// <summary>
        /// Null items give an empty array. ToArray enumerates once, so each item is validated once
        /// and, if invalid, logged once, and the surviving items keep their input order.
        /// </summary>
        private static object[] JsonizeValid<T>(IEnumerable<T> items,
                                                Func<T, bool> jsonValidator,
                                                Func<T, object> jsonizationMethod)
        {
            var loggingValidator = CreateLoggingValidator(jsonValidator);
            return items?.Where(loggingValidator)
                  .Select(jsonizationMethod)
                  .ToArray()
             ?? new object[0];
        }

        /// <summary>
        /// Wraps a validator without changing its answer. A rejected item is logged with its JSON
        /// form; if serializing it throws, a shorter warning without the JSON is logged instead,
        /// and the enumeration goes on.
        /// </summary>
        private static Func<T, bool> CreateLoggingValidator<T>(Func<T, bool> jsonValidator) => o =>
                                                                                               {
                                                                                                   var jsonValid = jsonValidator(o);
                                                                                                   if (!jsonValid) {
                                                                                                       try {
                                                                                                           ConnectorContext.Log.Warning($"Invalid obsolete entityof type {typeof(T)} encountered. JSON representation:\n{JsonConvert.SerializeObject(o)}");
                                                                                                       }
                                                                                                       catch {
                                                                                                           ConnectorContext.Log.Warning($"Invalid obsolete entityof type {typeof(T)} encountered.");
                                                                                                       }
                                                                                                   }

                                                                                                   return jsonValid;
                                                                                               };

        private static bool IsValidCultureMapping(EpiCultureMapping cultureMapping)
            => cultureMapping is {CmsLanguage: {}, CynevexLanguage: {}};

        private static object JsonizeCultureMapping(EpiCultureMapping cultureMapping)
            => new {
                cmsLanguage = cultureMapping.CmsLanguage.Name,
                cynevexLanguage = cultureMapping.CynevexLanguage.Name
            };

        public static object[] JsonizeCynevexItemMappings<T>(IEnumerable<T> cynevexItemMappingBags)
            where T : CynevexMappingBase, IDynamicData
            => JsonizeValid(cynevexItemMappingBags,
                            IsValidCynevexItemMapping,
                            JsonizeCynevexMapping);

        /// <summary>
        /// Requires a non-null mapping, a CynevexId other than null or 0, and a non-blank name; the
        /// Default flag is not checked.
        /// </summary>
        private static bool IsValidCynevexItemMapping(CynevexMappingBase cynevexItemMapping)
            => cynevexItemMapping is { } && IsValidId(cynevexItemMapping.CynevexId) && !string.IsNullOrWhiteSpace(cynevexItemMapping.Name);

        /// <summary>
        /// Only null and 0 are rejected, so negative IDs such as -1 pass.
        /// </summary>
        private static bool IsValidId(int? id) => id != null && id != 0;

        private static object JsonizeCynevexMapping(CynevexMappingBase cynevexMapping)
            => new {
                       cynevexId   = cynevexMapping.CynevexId,
                       name      = cynevexMapping.Name,
                       isDefault = cynevexMapping.Default
                   };

        /// <summary>
        /// Drops null and zero entries and boxes the rest, so [3, null, 0, 7] becomes [3, 7];
        /// unlike JsonizeValid, it logs nothing.
        /// </summary>
        public static object[] JsonizeIds(IEnumerable<int?> ids)
            => ids?.Where(id => id != null && id != 0)
                  .Select(id => (object)id.Value)
                  .ToArray()
            ?? new object[0];

        public static object[] JsonizeExcludedMetadataPropertyIds(IEnumerable<ExcludedMetadataProperty> excludedMetadataProperties)
            => JsonizeValid(excludedMetadataProperties,
                            IsExcludedMetadataPropertyValid,
                            JsonizeMetadataPropertyId);

        /// <summary>
        /// A valid PageTypeId is what lets JsonizeMetadataPropertyId read .Value without throwing.
        /// </summary>
        private static bool IsExcludedMetadataPropertyValid(ExcludedMetadataProperty excludedMetadataProperty)
            => excludedMetadataProperty is { } && IsValidId(excludedMetadataProperty.PageTypeId) && !string.IsNullOrWhiteSpace(excludedMetadataProperty.PropertyName);

        private static object JsonizeMetadataPropertyId(ExcludedMetadataProperty excludedMetadataProperty)
            => new {
                       pageTypeId   = excludedMetadataProperty.PageTypeId.Value,
                       propertyName = excludedMetadataProperty.PropertyName
                   };

        public static object[] JsonizeProjects(IEnumerable<ProjectBlob> project)
            => JsonizeValid(project,
                            IsProjectValid,
                            JsonizeProject);

        /// <summary>
        /// A project is accepted only when every check holds, including at least one assignment and
        /// all assignments valid. One bad assignment or translated item therefore drops the whole
        /// project. The project Status must be zero or higher, while assignments and translated
        /// items need a status above zero.
        /// </summary>
        private static bool IsProjectValid(ProjectBlob project)
            => project is { } &&
               project.Id is { } &&
               project.Id.ExternalId != Guid.Empty &&
               IsProjectMetadataValid(project.Metadata) &&
               IsValidId(project.CynevexId) &&
               project.Url is { } &&
               project.Assignments is { } &&
               project.Assignments.Any() &&
               project.Assignments.All(IsAssignmentValid) &&
               project.Created != default &&
               project.WordsNumber > 0 &&
               project.Status >= 0;

        /// <summary>
        /// Id, Metadata and Url are dereferenced without checks because IsProjectValid has already
        /// required them.
        /// </summary>
        private static object JsonizeProject(ProjectBlob project)
            => new {
                       id = project.Id.ExternalId,
                       metadata = JsonizeProjectMetadata(project.Metadata),
                       cynevexId = project.CynevexId,
                       url = project.Url.OriginalString,
                       assignments = JsonizeAssignments(project.Assignments),
                       demoMode = project.DemoMode,
                       created = ConvertToDateTimeOffsetString(project.Created),
                       wordsNumber = project.WordsNumber,
                       status = project.Status,
                       errorMessageKey = GetErrorMessageKey(project.ErrorMessage)
                   };

        /// <summary>
        /// Any non-null message, even an empty one, maps to the fixed key; the message text itself
        /// is not carried over.
        /// </summary>
        private static string GetErrorMessageKey(string errorMessage) => errorMessage is null ? null : "GeneralConnectorException";

        private static object[] JsonizeAssignments(IReadOnlyCollection<AssignmentBlob> assignments)
            => JsonizeAll(assignments,
                          JsonizeAssignment);

        /// <summary>
        /// Maps every element without validation; a null collection gives an empty array.
        /// </summary>
        private static object[] JsonizeAll<T>(IReadOnlyCollection<T> entities, Func<T, object> jsonizationMethod)
            => entities?.Select(jsonizationMethod).ToArray() ?? new object[0];

        private static object JsonizeAssignment(AssignmentBlob assignment)
        {
            return new
            {
                translatedItems = JsonizeTranslatedItems(assignment.TranslatedItems),
                sourceLanguage = JsonizeLanguageMapping(assignment.SourceLanguage),
                targetLanguage = JsonizeLanguageMapping(assignment.TargetLanguage),
                status = assignment.Status,
                cynevexId = assignment.CynevexId,
                errorMessageKey = GetErrorMessageKey(assignment.ErrorMessage)
            };
        }

        private static object JsonizeLanguageMapping(string languageCode)
            => new {
                      languageCode = languageCode,
                      machineTranslationEngine = languageCode
                   };

        /// <summary>
        /// An empty TranslatedItems collection passes, because All is true when there are no
        /// elements.
        /// </summary>
        private static bool IsAssignmentValid(AssignmentBlob assignment)
            => assignment is { } &&
               assignment.TranslatedItems is { } &&
               assignment.TranslatedItems.All(IsTranslatedItemValid) &&
               assignment.SourceLanguage is { } &&
               assignment.TargetLanguage is { } &&
               assignment.Status > 0 &&
               IsValidId(assignment.CynevexId);

        private static object[] JsonizeTranslatedItems(IReadOnlyCollection<TranslatedItemBlob> translatedItemBags)
            => JsonizeAll(translatedItemBags,
                          JsonizeTranslatedItem);

        /// <summary>
        /// Each translated item starts with retries set to 0, and importedItemReferenceId is parsed
        /// to a number or null.
        /// </summary>
        private static object JsonizeTranslatedItem(TranslatedItemBlob translatedItem)
            => new {
                       errorMessageKey = GetErrorMessageKey(translatedItem.ErrorMessage),
                       contentReference = translatedItem.ContentReference,
                       importedItemReferenceId = ConvertToInt(translatedItem.ImportedItemReferenceId),
                       language = translatedItem.Language,
                       translatedFields = JsonizeTranslatedProperties(translatedItem.TranslatedFields),
                       documentId = translatedItem.DocumentId,
                       status = translatedItem.Status,
                       retries = 0
                   };

        /// <summary>
        /// "42" gives 42; null, empty or non-numeric text such as "abc" gives null.
        /// </summary>
        private static int? ConvertToInt(string value) => int.TryParse(value, out var intValue)
                                                             ? intValue
                                                             : default(int?);

        /// <summary>
        /// TranslatedFields may be null, which counts as valid and later becomes an empty array
        /// through JsonizeAll.
        /// </summary>
        private static bool IsTranslatedItemValid(TranslatedItemBlob translatedItem)
            => translatedItem is { } &&
               !string.IsNullOrWhiteSpace(translatedItem.ContentReference) &&
               !string.IsNullOrWhiteSpace(translatedItem.Language) &&
               (translatedItem.TranslatedFields?.All(IsTranslatedFieldValid) ?? true) &&
               IsValidId(translatedItem.DocumentId) &&
               translatedItem.Status > 0;

        private static object[] JsonizeTranslatedProperties(IReadOnlyCollection<TranslatedFieldBlob> translatedFields)
            => JsonizeAll(translatedFields,
                          JsonizeTranslatedField);

        private static object JsonizeTranslatedField(TranslatedFieldBlob translatedField)
            => new {
                       fieldId = translatedField.FieldId,
                       translatedContent = translatedField.TranslatedContent
                   };

        /// <summary>
        /// Only FieldId is checked; blank translated content is allowed.
        /// </summary>
        private static bool IsTranslatedFieldValid(TranslatedFieldBlob translatedField)
            => !string.IsNullOrWhiteSpace(translatedField.FieldId);

        /// <summary>
        /// Reads the stored DateTime as Central Europe Standard Time and attaches that zone's
        /// offset for that moment. A winter value gets +01:00 and a summer one +02:00 in the
        /// round-trip "o" format. FindSystemTimeZoneById throws if the zone ID is unknown on the
        /// host. The DateTimeOffset constructor throws for a Utc or Local Kind whose offset differs
        /// from the one given.
        /// </summary>
        private static string ConvertToDateTimeOffsetString(DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }

            var timeZone = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
            var utcOffset = timeZone.GetUtcOffset(dateTime.Value);
            return new DateTimeOffset(dateTime.Value, utcOffset).ToString("o");
        }

        /// <summary>
        /// The .Value reads on AccountId, ProductId, TerminologyId and WorkAreaId rely on
        /// IsProjectMetadataValid; both userLogin and ownerLogin take UserLogin.
        /// </summary>
        private static object JsonizeProjectMetadata(ProjectMetadataBlob projectMetadata)
        {
            return new {
                           accountId = projectMetadata.AccountId.Value,
                           briefing = projectMetadata.Briefing,
                           deadline = ConvertToDateTimeOffsetString(projectMetadata.Deadline),
                           productId = projectMetadata.ProductId.Value,
                           purchaseOrderNumber = projectMetadata.PurchaseOrderNumber,
                           targetLanguages = projectMetadata.TargetLanguages,
                           terminologyId = projectMetadata.TerminologyId.Value,
                           title = projectMetadata.Title,
                           workareaId = projectMetadata.WorkAreaId.Value,
                           userLogin = projectMetadata.UserLogin,
                           ownerLogin = projectMetadata.UserLogin
                       };
        }

        /// <summary>
        /// Requires non-zero IDs, a non-default deadline, at least one target language, a title and
        /// a user login; Briefing and PurchaseOrderNumber may be empty.
        /// </summary>
        private static bool IsProjectMetadataValid(ProjectMetadataBlob metadata)
            => metadata is { } &&
               IsValidId(metadata.AccountId) &&
               metadata.Deadline != default &&
               IsValidId(metadata.ProductId) &&
               (metadata.TargetLanguages?.Any() ?? false) &&
               IsValidId(metadata.TerminologyId) &&
               !string.IsNullOrWhiteSpace(metadata.Title) &&
               IsValidId(metadata.WorkAreaId) &&
               !string.IsNullOrWhiteSpace(metadata.UserLogin);

        /// <summary>
        /// A null collection passes null to JsonizeIds, which returns an empty array; entries with
        /// a TypeId of null or 0 are dropped there.
        /// </summary>
        public static object[] JsonizeExcludedPageTypes(IEnumerable<ExcludedPageType> excludedPageTypes)
            => JsonizeIds(excludedPageTypes?.Select(t => t.TypeId));

        public static object[] JsonizeExcludedBlockTypes(IEnumerable<ExcludedBlockType> excludedBlockTypes)
            => JsonizeIds(excludedBlockTypes?.Select(t => t.TypeId));

        public static object[] JsonizeExcludedFields(IEnumerable<ExcludedField> excludedFields)
            => JsonizeIds(excludedFields?.Select(f => f.FieldId));
    }
}
