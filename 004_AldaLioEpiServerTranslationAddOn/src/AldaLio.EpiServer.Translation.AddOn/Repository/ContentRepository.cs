namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    using System.Collections.Generic;
    using System.Linq;

    using EPiServer;
    using EPiServer.Core;
    using EPiServer.DataAbstraction;

    /// <summary>
    /// Content lookups by content reference and language code. GetLatestContent, GetDescendants and
    /// GetLatestDescendants default enableFallback to true. A caller that leaves it out gets
    /// fallback behaviour and must pass false explicitly to turn it off.
    /// </summary>
    public interface IContentRepository
    {
        /// <summary>
        /// The default of true is declared on the interface, so it applies to calls made through
        /// IContentRepository. C# compiles the default value into each caller, so changing it here
        /// takes effect only after callers are rebuilt. A call with only a reference binds to the
        /// single-argument overload below, not to this one.
        /// </summary>
        IContent GetLatestContent(ContentReference reference, string language, bool enableFallback = true);

        /// <summary>
        /// Gets the latest content.
        /// </summary>
        /// <param name="reference">
        /// The reference.
        /// </param>
        /// <returns>
        /// The <see cref="IContent"/>.
        /// </returns>
        /// <remarks>
        /// Fallback to master language is provided implicitly and therefore not listed as an argument
        /// </remarks>
        IContent GetLatestContent(ContentReference reference);

        /// <summary>
        /// The get latest content version.
        /// </summary>
        /// <param name="reference">
        /// The reference.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The <see cref="ContentVersion"/>.
        /// </returns>
        ContentVersion GetLatestContentVersion(ContentReference reference, string language);

        /// <summary>
        /// The get content with language selector.
        /// </summary>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="enableFallback">
        /// The enable fallback.
        /// </param>
        /// <param name="contentReference">
        /// The content reference.
        /// </param>
        /// <returns>
        /// The <see cref="IContent"/>.
        /// </returns>
        IContent GetContentWithLanguageSelector(string language, bool enableFallback, ContentReference contentReference);

        /// <summary>
        /// Gets the children of a given content in a single language.
        /// </summary>
        /// <param name="reference">
        /// The reference.
        /// </param>
        /// <param name="includeSubItems">
        /// The include sub items.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="enableFallback">
        /// The enableFallback.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        IEnumerable<IContent> GetDescendants(ContentReference reference, bool includeSubItems, string language, bool enableFallback = true);

        /// <summary>
        /// Gets the latest version of each of a contents descendants in a given language.
        /// </summary>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        List<IContent> GetLatestDescendants(IContent content, string language, bool enableFallback = true);

        /// <summary>
        /// The has descendants.
        /// </summary>
        /// <param name="reference">
        /// The reference.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool HasDescendants(ContentReference reference, string language);

        /// <summary>
        /// Determine if the content is a content block from the content references. Blocks from a page, inline and shared blocks.
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        bool IsContentBlock(ContentReference reference, string language);
    }
}
