using System;
using System.Globalization;

namespace AldaLio.Connectors.Core
{
    /// <summary>
    /// Used to get the fully qualified path and url for a given item
    /// </summary>
    public interface IDocumentPathResolver
    {
        /// <summary>
        /// Both methods take the same inputs, and version may be null.
        /// </summary>
        string ResolvePath(Ids.Id itemId, CultureInfo language, int? version);
        Uri ResolveUrl(Ids.Id itemId, CultureInfo language, int? version);
    }
}
