/*
 * Shared pruning step for the import jobs: removes every mapping whose CynevexId is absent from
 * the given ids, working over a copy so the live list can be edited during the loop.
 */
namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Collections.Generic;
    using System.Linq;

    using AldaLio.Connectors.Core.Settings;

    public static class ScheduledJobManager
    {
        public static void RemoveMappingsNotInCynevex<T>(List<T> mappings, int[] cynevexIds, ref int processed, ref int deleted) where T : Core.Settings.CynevexItemMapping
        {
            // An empty id array returns at once and leaves the mappings and counters unchanged;
            // the counters are added to, never reset.
            if (!Enumerable.Any(cynevexIds))
            {
                return;
            }

            // We need to ensure that our mappings stays relevant and consistent, no deleted actors.
            foreach (var mapping in mappings.ToList())
            {
                processed++;
                if (!cynevexIds.Contains(mapping.CynevexId))
                {
                    mappings.Remove(mapping);
                    deleted++;
                }
            }
        }
    }
}
