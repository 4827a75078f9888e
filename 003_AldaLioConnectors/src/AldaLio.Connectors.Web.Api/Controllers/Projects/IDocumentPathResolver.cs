/*
 * Declares how an item's location is resolved, for a language and an optional version, as a path
 * or a Uri.
 */
using System;
using System.Globalization;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public interface IDocumentPathResolver
    {
        string ResolvePath(Id itemId, CultureInfo language, int? version);
        Uri ResolveUrl(Id itemId, CultureInfo language, int? version);
    }
}
