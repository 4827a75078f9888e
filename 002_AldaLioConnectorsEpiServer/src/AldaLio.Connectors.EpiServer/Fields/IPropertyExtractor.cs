/*
 * Contract for pulling the PropertyData entries out of an EPiServer content data object.
 */
using System.Collections.Generic;
using EPiServer.Core;

namespace AldaLio.Connectors.EpiServer.Fields
{
    public interface IPropertyExtractor
    {
        IReadOnlyCollection<PropertyData> ExtractPropertiesFrom(IContentData contentData);
    }
}
