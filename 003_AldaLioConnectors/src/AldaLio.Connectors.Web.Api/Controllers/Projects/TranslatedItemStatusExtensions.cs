/*
 * Converts a TranslatedItemStatus into its DocumentStatusKey string through a fixed lookup table.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public static class TranslatedItemStatusExtensions
    {
        /// <summary>
        /// Five statuses map one-to-one onto document keys, and none of them maps to NotStarted.
        /// </summary>
        private static readonly Dictionary<TranslatedItemStatus, string> StatusMap =
            new Dictionary<TranslatedItemStatus, string>
            {
                { TranslatedItemStatus.Translating, DocumentStatusKey.Translating },
                { TranslatedItemStatus.Imported, DocumentStatusKey.Imported },
                { TranslatedItemStatus.ReImported, DocumentStatusKey.ReImported },
                { TranslatedItemStatus.Error, DocumentStatusKey.Error },
                { TranslatedItemStatus.Cancelled, DocumentStatusKey.Cancelled }
            };

        public static string ToCynevexStatus(this TranslatedItemStatus itemStatus)
        {
            // Any status with no entry in the table returns an empty string instead of throwing.
            if (!StatusMap.ContainsKey(itemStatus))
            {
                return string.Empty;
            }

            return StatusMap[itemStatus];
        }
    }
}
