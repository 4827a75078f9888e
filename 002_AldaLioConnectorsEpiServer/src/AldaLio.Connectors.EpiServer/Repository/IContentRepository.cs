/*
 * Defines content reads by reference, mostly per language: a single item, its latest version or
 * latest content, whether a language version exists, and an item with its descendants.
 */
using System.Collections.Generic;
using EPiServer.Core;
using EPiServer.DataAbstraction;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public interface IContentRepository
    {
        IContent GetContent(ContentReference reference, string language);

        IContent GetContent(ContentReference reference);

        ContentVersion GetLatestContentVersion(ContentReference reference, string language);

        /// <summary>
        /// Takes the language first, unlike the other members, so check the argument order at call
        /// sites.
        /// </summary>
        bool HasVersionInLanguage(string language, ContentReference reference);

        IReadOnlyCollection<IContent> GetContentWithDescendants(ContentReference reference, string language);

        bool HasDescendants(ContentReference reference, string language);

        IContent GetLatestContent(ContentReference reference, string language);
    }
}
