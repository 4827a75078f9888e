/*
 * Converts a translated item status into the lowercase status string sent to the client.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public static class TranslatedItemStatusExtensions
    {
        private static readonly Dictionary<TranslatedItemStatus, string> StatusMap =
            new Dictionary<TranslatedItemStatus, string>
            {
                {TranslatedItemStatus.Translating, "translating"},
                {TranslatedItemStatus.Imported, "imported"},
                {TranslatedItemStatus.ReImported, "reImported"},
                { TranslatedItemStatus.TranslationCancelled, "cancelled" },
            };

        public static string ToCynevexStatus(this TranslatedItemStatus itemStatus)
        {
            // The error flag is checked before the map, so an erroring status always reports
            // error.
            if (itemStatus.IsError)
            {
                return "error";
            }
            // Statuses missing from the map yield null rather than throwing.
            return !StatusMap.ContainsKey(itemStatus) ? null : StatusMap[itemStatus];
        }
    }
}
