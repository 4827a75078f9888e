using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Jobs
{
    public static class ScheduledJobManager
    {
        /// <summary>
        /// The counters add to the caller's values: processed counts every mapping checked, deleted
        /// counts the ones removed.
        /// </summary>
        public static void RemoveMappingsNotInCynevex<T>(List<T> mappings,
            int[] cynevexIds,
            ref int processed,
            ref int deleted)
                where T : CynevexItemMapping
        {
            if (!cynevexIds.Any())
            {
                // Do not delete any mappings if no items are received from Cynevex.
                // If API is down or accidentally empty response read the mappings will all be deleted
                return;
            }

            // Iterates over a copy, because removing from the list being enumerated would throw
            // InvalidOperationException.
            foreach (var mapping in mappings.ToList())
            {
                processed += 1;

                if (!cynevexIds.Contains(mapping.CynevexId))
                {
                    mappings.Remove(mapping);
                    deleted += 1;
                }
            }
        }
    }
}
