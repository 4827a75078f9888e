/*
 * Decides whether an item may go into a translation basket and, if not, why. The checks run in a
 * fixed order and the first hit wins: content from an external provider, then required fields left
 * blank, then exclusion of the item's page type, or failing that its block type, by the configured
 * field settings. Settings are loaded once when the validator is built, so an existing instance
 * does not see later changes.
 */
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Fields;
using AldaLio.Connectors.EpiServer.Settings;
    
namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverItemValidator : IItemValidator
    {
        private readonly IFieldFactory fieldFactory;
        private readonly IEpiserverContentTypeRepository contentTypeRepository;
        private readonly EpiserverConnectorSettings episerverConnectorSettings;

        public EpiserverItemValidator(
            IConnectorSettingsRepository settingsRepository,
            IFieldFactory fieldFactory, 
            IEpiserverContentTypeRepository contentTypeRepository)
        {
            this.fieldFactory = fieldFactory;
            this.contentTypeRepository = contentTypeRepository;
            // The cast requires the repository to return EpiserverConnectorSettings.
            this.episerverConnectorSettings = (EpiserverConnectorSettings)settingsRepository.GetConnectorSettings();
        }

        public CmsValidationErrorCode Validate(IItem item)
        {
            if (item.Id.ToContentReference().IsExternalProvider)
            {
                return CmsValidationErrorCode.IsExternalContent;
            }

            if (HasEmptyRequiredFields(item))
            {
               return CmsValidationErrorCode.HasEmptyRequiredFields;
            }

            // The template id is tried as a page type first; the block type lookup runs only when
            // no page type matches.
            var pageContentType = this.contentTypeRepository
                .GetPageType(item.TemplateId.GetIntId());
            if (pageContentType != null)
            {
                return GetValidationErrorCodeForPageType(pageContentType);
            }

            var blockContentType = this.contentTypeRepository
                .GetBlockType(item.TemplateId.GetIntId());
            if (blockContentType != null)
            {
                return GetValidationErrorCodeForBlockType(blockContentType);
            }

            return CmsValidationErrorCode.NoError;
        }

        private bool HasEmptyRequiredFields(IItem item)
        {
            // Every field from the factory must be an IEpiserverField, or the Cast throws while
            // the sequence is enumerated.
            return this.fieldFactory
                .CreateFields(item)
                .Cast<IEpiserverField>()
                .Any(f => f.IsRequired && f.IsBlank);
        }

        private CmsValidationErrorCode GetValidationErrorCodeForPageType(
            IEpiserverContentType contentType)
        {
            // All on an empty list is true, so a page type with no properties counts as fully
            // excluded on this side. For example, property ids 5 and 9 against excluded ids 5, 9
            // and 12 give true, and the type is disallowed only if all its metadata properties are
            // excluded as well.
            var hasExcludedPageTypes = contentType.GetProperties()
                .Select(ctp => ctp.Id)
                .ToList()
                .All(p => this.episerverConnectorSettings.FieldSettings.ExcludedPageTypePropertyIds.Contains(p));

            var hasExcludedMetadataTypes = contentType.GetMetadataProperties()
                .ToList()
                .All(mp => this.episerverConnectorSettings.FieldSettings.ExcludedMetadataProperties.Contains(mp));

            return GetValidationErrorCode(hasExcludedPageTypes && hasExcludedMetadataTypes);
        }

        private CmsValidationErrorCode GetValidationErrorCodeForBlockType(
            IEpiserverContentType contentType)
        {
            // The type is excluded when each id from GetProperties is in ExcludedBlockTypeIds; a
            // type with no properties also counts as excluded.
            var isBlockTypeExcluded = contentType.GetProperties()
                .Select(ctp => ctp.Id)
                .ToList()
                .All(b => this.episerverConnectorSettings.FieldSettings.ExcludedBlockTypeIds.Contains(b));

            return GetValidationErrorCode(isBlockTypeExcluded);
        }

        private static CmsValidationErrorCode GetValidationErrorCode(bool isExcluded)
            => isExcluded
                    ? CmsValidationErrorCode.DisallowedByConfiguration
                    : CmsValidationErrorCode.NoError;
    }
}
