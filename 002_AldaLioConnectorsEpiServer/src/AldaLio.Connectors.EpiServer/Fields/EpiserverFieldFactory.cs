/*
 * Builds the field list for an item in three steps: it loads the item's content in the item's CMS
 * language, extracts that content's properties and converts each property into a field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal class EpiserverFieldFactory : IFieldFactory
    {
        private readonly IContentRepository contentRepository;
        private readonly IPropertyExtractor propertyExtractor;
        private readonly IFieldConverter<PropertyData> fieldConverter;

        public EpiserverFieldFactory(IContentRepository contentRepository, IPropertyExtractor propertyExtractor, IFieldConverter<PropertyData> fieldConverter)
        {
            this.contentRepository = contentRepository;
            this.propertyExtractor = propertyExtractor;
            this.fieldConverter = fieldConverter;
        }

        public IReadOnlyCollection<IField> CreateFields(IItem item)
        {
            var content = contentRepository.GetContent(item.Id.ToContentReference(), item.Language.CmsLanguage.Name);
            
            // A null lookup result yields an empty field list instead of an exception.
            if (content == null)
            {
                return new IField[]{};
            }

            // ToList runs every conversion here, once, so callers get a fixed list rather than a
            // sequence that converts again on each enumeration.
            return propertyExtractor
                .ExtractPropertiesFrom(content)
                .Select(fieldConverter.Convert)
                .ToList();
        }
    }
}
