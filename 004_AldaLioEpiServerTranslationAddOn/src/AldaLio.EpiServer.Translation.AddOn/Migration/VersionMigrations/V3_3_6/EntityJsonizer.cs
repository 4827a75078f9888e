/*
 * Turns obsolete settings, mapping and project entities into anonymous objects shaped for JSON,
 * for the 3.3.6 migration. Each public entry point follows the same pattern. A null collection
 * yields an empty array. Entries that fail a validator are logged and dropped. Valid entries are
 * projected to camelCase members. Nested parts of an already validated project are mapped through
 * JsonizeAll without further filtering. This relies on the top-level validators having already
 * checked the fields that are read with .Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings;
using AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings;
using AldaLio.EpiServer.Translation.AddOn.Project;
using ProjectMetadataBlob = AldaLio.EpiServer.Translation.AddOn.Project.ProjectMetadataBlob;
using TranslatedItemBlob = AldaLio.EpiServer.Translation.AddOn.Project.TranslatedItemBlob;
using TranslatedFieldBlob = AldaLio.EpiServer.Translation.AddOn.Project.TranslatedFieldBlob;
using AssignmentBlob = AldaLio.EpiServer.Translation.AddOn.Project.AssignmentBlob;
using Newtonsoft.Json;

namespace AldaLio.EpiServer.Translation.AddOn.Migration.VersionMigrations.V3_3_6
{
    public static class EntityJsonizer
    {
        /// <summary>
        /// Basket limit used when the settings are missing or set to 0.
        /// </summary>
        const int DefaultBasketItemLimit = 5000;

        public static object JsonizeConnectionSettings(Business.Entities.Settings.Settings.Connection connectionSettings)
        {
            return new
            {
                apiKey = connectionSettings?.Key,
                endpoint = connectionSettings?.Endpoint,
                demoMode = connectionSettings?.DemoMode ?? false
            };
        }

        public static object JsonizeGlobalSettings(Business.Entities.Settings.Settings.GlobalSetting globalSettings)
        {
            // Examples: null settings give 5000, a limit of 0 also gives 5000, and a limit of 200
            // stays 200.
            var basketItemLimit = globalSettings?.MaximumBasketItems ?? DefaultBasketItemLimit;

            return new
            {
                projectNamePrefix = globalSettings?.ProjectNamePrefix,
                basketItemLimit = basketItemLimit == 0 ? DefaultBasketItemLimit : basketItemLimit
            };
        }

        public static object [] JsonizeCultureMappings(IEnumerable<EpiCultureMapping> cultureMappings)
        {
            return JsonizeValid(cultureMappings, IsValidCultureMapping, JsonizeCultureMapping);
        }

        /// <summary>
        /// This is the filter-then-project pipeline shared by the validated collections. It never
        /// returns null.
        /// </summary>
        static object[] JsonizeValid<T>(
            IEnumerable<T> items,
            Func<T, bool> jsonValidator, Func<T, object> jsonizationMethod)
        {
            Func<T, bool> loggingJsonValidator = CreateLoggingValidator(jsonValidator);

            return items?
                .Where(loggingJsonValidator)
                .Select(jsonizationMethod)
                .ToArray() ?? new object[] { };
        }

        /// <summary>
        /// Wraps a validator so that each rejected entity is logged with its JSON form. The wrapper
        /// returns the same verdict as the original validator.
        /// </summary>
        static Func<T, bool> CreateLoggingValidator<T>(Func<T, bool> jsonValidator)
        {
            return o =>
            {
                var isValid = jsonValidator(o);
                if (!isValid)
                {
                    try
                    {
                        ConnectorContext.Log.Warning(
                            $"Invalid obsolete entityof type {typeof(T)} encountered. JSON representation:\n{JsonConvert.SerializeObject(o)}");
                    }
                    catch
                    {
                        ConnectorContext.Log.Warning(
                            $"Invalid obsolete entityof type {typeof(T)} encountered.");
                    }
                }
                return isValid;
            };
        }

        static bool IsValidCultureMapping(EpiCultureMapping cultureMapping)
        {
            // Both languages must be present because JsonizeCultureMapping reads .Name from each
            // of them without null checks.
            return cultureMapping != null && cultureMapping.CmsLanguage != null && cultureMapping.CynevexLanguage != null;
        }

        static object JsonizeCultureMapping(EpiCultureMapping cultureMapping)
        {
            return new
            {
                cmsLanguage = cultureMapping.CmsLanguage.Name,
                cynevexLanguage = cultureMapping.CynevexLanguage.Name
            };
        }

        public static object[] JsonizeCynevexItemMappings<T>(IEnumerable<T> cynevexItemMappingBags)
            where T : CynevexMappingBase, IDynamicData
        {
            return JsonizeValid(cynevexItemMappingBags, IsValidCynevexItemMapping, JsonizeCynevexMapping);
        }

        /// <summary>
        /// A mapping needs a nonzero CynevexId and a non-blank name. Default is copied as it is.
        /// </summary>
        static bool IsValidCynevexItemMapping(CynevexMappingBase cynevexItemMapping)
        {
            return cynevexItemMapping != null && IsValidId(cynevexItemMapping.CynevexId) 
                && !string.IsNullOrWhiteSpace(cynevexItemMapping.Name);
        }

        /// <summary>
        /// Shared id rule: null and 0 both count as missing.
        /// </summary>
        static bool IsValidId(int? id)
        {
            return id != null && id.Value != 0;
        }

        static object JsonizeCynevexMapping(CynevexMappingBase cynevexMapping)
        {
            return new
            {
                cynevexId = cynevexMapping.CynevexId,
                name    = cynevexMapping.Name,
                @default   = cynevexMapping.Default
            };
        }

        public static object[] JsonizeIds(IEnumerable<int?> ids)
        {
            // Example: [3, null, 0, 7] becomes [3, 7].
            return ids?
                .Where(id => id != null && id.Value != 0)
                .Select(id => (object)id.Value)
                .ToArray() ?? new object[] { };
        }

        public static object[] JsonizeExcludedMetadataPropertyIds(IEnumerable<ExcludedMetadataProperty> excludedMetadataProperties)
        {
            return JsonizeValid(excludedMetadataProperties, IsExcludedMetadataPropertyValid,
                JsonizeMetadataPropertyId);
        }

        static bool IsExcludedMetadataPropertyValid(ExcludedMetadataProperty excludedMetadataProperty)
        {
            // The PageTypeId check protects the .Value read in JsonizeMetadataPropertyId.
            return excludedMetadataProperty != null && IsValidId(excludedMetadataProperty.PageTypeId)
                && !string.IsNullOrWhiteSpace(excludedMetadataProperty.PropertyName);
        }

        static object JsonizeMetadataPropertyId(ExcludedMetadataProperty excludedMetadataProperty)
        {
            return new
            {
                contentTypeId = excludedMetadataProperty.PageTypeId.Value,
                propertyName = excludedMetadataProperty.PropertyName
            };
        }

        public static object[] JsonizeProjects(IEnumerable<ProjectBlob> project)
        {
            return JsonizeValid(project, IsProjectValid, JsonizeProject);
        }

        /// <summary>
        /// A project must pass every condition to be kept. These include valid metadata, a nonzero
        /// CynevexId, a URL, a positive word count, and at least one assignment, with every
        /// assignment valid. Status 0 is accepted here, while assignments and items need a status
        /// above 0.
        /// </summary>
        static bool IsProjectValid(ProjectBlob project)
        {
            if (project != null

                && project.Id != null
                && project.Id.ExternalId != Guid.Empty

                && IsProjectMetadataValid(project.Metadata)
                && IsValidId(project.CynevexId)
                && project.Url != null
                && project.Assignments != null
                && project.Assignments.Any()
                && project.Assignments.All(IsAssignmentValid)
                && project.Created != default(DateTime)
                && project.WordsNumber > 0
                && project.Status >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only reached for projects that passed IsProjectValid, so Id, Metadata, Url and
        /// Assignments are non-null.
        /// </summary>
        static object JsonizeProject(ProjectBlob project)
        {
            return new
            {
                projectId = project.Id.ExternalId,
                metadata = JsonizeProjectMetadata(project.Metadata),
                cynevexId = project.CynevexId,
                projectLink = project.Url.OriginalString,
                assignments = JsonizeAssignments(project.Assignments),
                demoMode = project.DemoMode,
                createdDate = ConvertToDateTimeOffsetString(project.Created),
                wordCount = project.WordsNumber,
                status = project.Status,
                errorCode = GetErrorMessageKey(project.ErrorMessage)
            };
        }

        /// <summary>
        /// Any non-null message, including an empty string, becomes the same key, and the original
        /// text is dropped.
        /// </summary>
        static string GetErrorMessageKey(string errorMessage)
        {
            if (errorMessage == null)
            {
                return null;
            }

            return "GeneralConnectorException";
        }

        static object[] JsonizeAssignments(IReadOnlyCollection<AssignmentBlob> assignments)
        {
            return JsonizeAll(assignments, JsonizeAssignment);
        }

        /// <summary>
        /// A null collection yields an empty array. There is no validation here; callers rely on
        /// the parent's validator.
        /// </summary>
        static object[] JsonizeAll<T>(IReadOnlyCollection<T> entities, Func<T, object> jsonizationMethod)
        {
            return entities?.Select(jsonizationMethod).ToArray() ?? new object[] { };
        }

        static object JsonizeAssignment(AssignmentBlob assignment)
        {
            return new
            {
                documents = JsonizeTranslatedItems(assignment.TranslatedItems),
                sourceLanguage = JsonizeLanguageMapping(assignment.SourceLanguage),
                targetLanguage = JsonizeLanguageMapping(assignment.TargetLanguage),
                status = assignment.Status,
                cynevexId = assignment.CynevexId,
                errorCode = GetErrorMessageKey(assignment.ErrorMessage)
            };
        }

        /// <summary>
        /// The single stored language code is used both as code and as cmsCode.
        /// </summary>
        static object JsonizeLanguageMapping(string languageCode)
        {
            return new
            {
                code = languageCode,
                cmsCode = languageCode
            };
        }

        /// <summary>
        /// An empty TranslatedItems list passes, because All is true on an empty sequence.
        /// </summary>
        static bool IsAssignmentValid(AssignmentBlob assignment)
        {
            return assignment != null
                && assignment.TranslatedItems != null
                && assignment.TranslatedItems.All(IsTranslatedItemValid)
                && assignment.SourceLanguage != null
                && assignment.TargetLanguage != null
                && assignment.Status > 0
                && IsValidId(assignment.CynevexId);
        }

        static object[] JsonizeTranslatedItems(IReadOnlyCollection<TranslatedItemBlob> translatedItemBags)
        {
            return JsonizeAll(translatedItemBags, JsonizeTranslatedItem);
        }

        static object JsonizeTranslatedItem(TranslatedItemBlob translatedItem)
        {
            // The item is only valid with a nonzero DocumentId and a status above 0. cmsErrorCode
            // is always emitted as 0.
            return new
            {
                errorCode = GetErrorMessageKey(translatedItem.ErrorMessage),
                cmsReference = translatedItem.ContentReference,
                cynevexId = ConvertToInt(translatedItem.ImportedItemReferenceId),
                target = translatedItem.Language,
                properties = JsonizeTranslatedProperties(translatedItem.TranslatedFields),
                documentId = translatedItem.DocumentId,
                status = translatedItem.Status,
                cmsErrorCode = 0
            };
        }

        /// <summary>
        /// Examples: "42" gives 42, while null, "" or "abc" give null instead of throwing.
        /// </summary>
        static int? ConvertToInt(string value)
        {
            int parsed;

            if (!int.TryParse(value, out parsed))
            {
                return null;
            }

            return parsed;
        }

        /// <summary>
        /// TranslatedFields may be null; JsonizeAll then emits an empty properties array.
        /// </summary>
        static bool IsTranslatedItemValid(TranslatedItemBlob translatedItem)
        {
            if (translatedItem != null
                && !string.IsNullOrWhiteSpace(translatedItem.ContentReference)
                && !string.IsNullOrWhiteSpace(translatedItem.Language)
                && (translatedItem.TranslatedFields == null
                    || translatedItem.TranslatedFields.All(IsTranslatedFieldValid))
                && IsValidId(translatedItem.DocumentId)
                && translatedItem.Status > 0)
            {
                return true;
            }

            return false;
        }

        static object[] JsonizeTranslatedProperties(IReadOnlyCollection<TranslatedFieldBlob> translatedFields)
        {
            return JsonizeAll(translatedFields, JsonizeTranslatedField);
        }

        static object JsonizeTranslatedField(TranslatedFieldBlob translatedField)
        {
            return new
            {
                propertyName = translatedField.FieldId,
                content = translatedField.TranslatedContent
            };
        }

        static bool IsTranslatedFieldValid(TranslatedFieldBlob translatedField)
        {
            // Blank field ids make the item, and therefore the whole project, invalid.
            return !string.IsNullOrWhiteSpace(translatedField.FieldId);
        }

        /// <summary>
        /// The local time is read as Central European time. The offset in effect for that zone at
        /// that moment is attached (+01:00 or +02:00 depending on daylight saving), and the result
        /// is formatted as a round-trip "o" string.
        /// </summary>
        static string ConvertToDateTimeOffsetString(DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return null;
            }

            // FindSystemTimeZoneById throws if the host has no time zone with this id.
            var tzi = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");

            return new DateTimeOffset(dateTime.Value, tzi.GetUtcOffset(dateTime.Value)).ToString("o");
        }

        static object JsonizeProjectMetadata(ProjectMetadataBlob projectMetadata)
        {
            // The .Value reads are safe only because IsProjectMetadataValid already required each
            // of these ids to be non-null.
            return new
            {
                accountId = projectMetadata.AccountId.Value,
                briefing = projectMetadata.Briefing,
                deadline = ConvertToDateTimeOffsetString(projectMetadata.Deadline),
                productId = projectMetadata.ProductId.Value,
                purchaseOrderNumber = projectMetadata.PurchaseOrderNumber,
                targetLanguageCodes = projectMetadata.TargetLanguages,
                terminologyId = projectMetadata.TerminologyId.Value,
                title = projectMetadata.Title,
                workareaId = projectMetadata.WorkAreaId.Value,
                owner = projectMetadata.UserLogin,
                createdBy = projectMetadata.UserLogin
            };
        }

        /// <summary>
        /// Briefing and PurchaseOrderNumber are optional. Every other member is required, including
        /// at least one target language and a non-default deadline.
        /// </summary>
        static bool IsProjectMetadataValid(ProjectMetadataBlob metadata)
        {
            if (metadata != null
                && IsValidId(metadata.AccountId)
                && metadata.Deadline != default(DateTime)
                && IsValidId(metadata.ProductId)
                && metadata.TargetLanguages?.Any() == true
                && IsValidId(metadata.TerminologyId)
                && !string.IsNullOrWhiteSpace(metadata.Title)
                && IsValidId(metadata.WorkAreaId)
                && !string.IsNullOrWhiteSpace(metadata.UserLogin))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A null collection reaches JsonizeIds as null and yields an empty array.
        /// </summary>
        public static object[] JsonizeExcludedPageTypes(IEnumerable<ExcludedPageType> excludedPageTypes) =>
            JsonizeIds(excludedPageTypes?.Select(t => t.TypeId));

        public static object[] JsonizeExcludedBlockTypes(IEnumerable<ExcludedBlockType> excludedBlockTypes) =>
            JsonizeIds(excludedBlockTypes?.Select(t => t.TypeId));

        public static object[] JsonizeExcludedFields(IEnumerable<ExcludedField> excludedFields) => 
            JsonizeIds(excludedFields?.Select(f => f.FieldId));
    }
}
