/*
 * Adapts an Episerver content type to the connector's content-type interface and reports which of
 * its properties can be translated. Regular properties come from the type's property definitions,
 * filtered down to translatable ones. Metadata properties come from a fixed list and are keyed by
 * content type id and name. Value equality lets them be matched against the excluded-metadata
 * settings.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.EpiServer.Extensions;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverContentType : IEpiserverContentType
    {
        private readonly ContentType contentType;

        public EpiserverContentType(ContentType contentType)
        {
            this.contentType = contentType;
        }

        public int Id => contentType.ID;

        public string Name => contentType.Name;

        public string DisplayName => contentType.DisplayName;

        public IReadOnlyCollection<EpiserverContentTypeProperty> GetProperties()
        {
            // A definition qualifies if it is language-specific or a block property, and its data
            // type must also pass IsTranslatable. For example, a string property that is not
            // language-specific is skipped.
            return contentType.PropertyDefinitions
                .Where(p => (p.LanguageSpecific || p.Type.GetType() == typeof(BlockPropertyDefinitionType)) && p.Type.DataType.IsTranslatable())
                .Select(p => new EpiserverContentTypeProperty(p.ID, p.TranslateDisplayName())).ToList();
        }

        public IReadOnlyCollection<EpiserverContentTypeMetadataProperty> GetMetadataProperties()
        {
            // Each entry of the fixed metadata list is paired with this type's id, whatever
            // properties the type actually defines.
            return TranslatableMetadataProperties.All
                .Select(tmp => new EpiserverContentTypeMetadataProperty(contentType.ID, tmp)).ReadOnly();
        }
    }

    internal class EpiserverContentTypeProperty
    {
        public EpiserverContentTypeProperty(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }
    }

    public class EpiserverContentTypeMetadataProperty : System.IEquatable<EpiserverContentTypeMetadataProperty>
    {
        public EpiserverContentTypeMetadataProperty(int pageTypeId, string name)
        {
            PageTypeId = pageTypeId;
            Name = name;
        }

        public int PageTypeId { get; }

        public string Name { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as EpiserverContentTypeMetadataProperty);
        }

        public override int GetHashCode()
        {
            // The hash is built from the same two fields that Equals compares, so equal instances
            // give equal hashes.
            return System.Tuple.Create(PageTypeId, Name).GetHashCode();
        }

        public bool Equals(EpiserverContentTypeMetadataProperty other)
        {
            if (other == null)
                return false;

            return PageTypeId == other.PageTypeId && Name == other.Name;
        }
    }
}
