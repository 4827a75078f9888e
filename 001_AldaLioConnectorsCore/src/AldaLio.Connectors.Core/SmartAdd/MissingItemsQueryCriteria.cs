/*
 * Holds the inputs of a missing-items query: a root item id, source and target cultures, and a
 * flag for including items being translated. The constructor stores each value as given, without
 * null checks, and every property is read-only afterwards.
 */
using System.Globalization;

using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.SmartAdd
{
    public class MissingItemsQueryCriteria
    {
        public Id RootItemId { get; }
        public CultureInfo SourceLanguage { get; }
        public CultureInfo TargetLanguage { get; }
        public bool IncludeItemsBeingTranslated { get; }

        public MissingItemsQueryCriteria(Id rootItemId, CultureInfo sourceLanguage, CultureInfo targetLanguage,
            bool includeItemsBeingTranslated)
        {
            RootItemId = rootItemId;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            IncludeItemsBeingTranslated = includeItemsBeingTranslated;
        }
    }
}
