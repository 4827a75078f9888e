/*
 * Holds the inputs of a changed-items query: a root item id, a source culture and a time window.
 * Values are stored as given, without null checks.
 */
using System;
using System.Globalization;

using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.SmartAdd
{
    public class ChangedItemsQueryCriteria
    {
        public Id RootItemId { get; }
        public CultureInfo SourceLanguage { get; }
        public DateTimeOffset StartDate { get; }
        /// <summary>
        /// The initializer runs at construction, so the window ends when the object was created,
        /// not when a query later uses it.
        /// </summary>
        public DateTimeOffset EndDate { get; } = DateTimeOffset.UtcNow;

        public ChangedItemsQueryCriteria(Id rootItemId, CultureInfo sourceLanguage, DateTimeOffset startDate)
        {
            RootItemId = rootItemId;
            SourceLanguage = sourceLanguage;
            StartDate = startDate;
        }
    }
}
