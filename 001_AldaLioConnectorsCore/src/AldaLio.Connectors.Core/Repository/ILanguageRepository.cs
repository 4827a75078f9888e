/*
 * Returns the cultures used as content languages in the CMS, as a read-only collection.
 */
using System.Collections.Generic;
using System.Globalization;

namespace AldaLio.Connectors.Core.Repository
{
    public interface ILanguageRepository
    {
        IReadOnlyCollection<CultureInfo> GetCmsLanguages();
    }
}
