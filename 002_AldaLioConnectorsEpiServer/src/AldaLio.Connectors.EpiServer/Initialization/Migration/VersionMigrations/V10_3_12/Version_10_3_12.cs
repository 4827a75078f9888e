/*
 * Migration for 10.3.12 that empties the AldaLio.Project and AldaLio.ConnectorSettings stores
 * while keeping their definitions. It reports either success or a non-fatal failure as text.
 */
using System;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V10_3_12
{
    // ReSharper disable once InconsistentNaming
    public class Version_10_3_12 : IVersionMigration
    {
        public Version TargetVersion { get; } = new Version("10.3.12");

        public string Run()
        {
            return RemoveSettingsAndProjects();
        }

        private static string RemoveSettingsAndProjects()
        {
            try
            {
                using (var projects = DynamicDataStoreFactory.Instance.GetStore("AldaLio.Project"))
                {
                    // GetStore yields null for an absent store; both the null-conditional call and
                    // using tolerate that, so a missing store is simply skipped.
                    projects?.DeleteAll();
                }
                using (var settings = DynamicDataStoreFactory.Instance.GetStore("AldaLio.ConnectorSettings"))
                {
                    settings?.DeleteAll();
                }
                return "Settings and projects removed successfully.";
            }
            catch (Exception e)
            {
                // If the projects were already emptied before the settings step failed, they stay
                // emptied; the error is only logged as a warning.
                ConnectorContext.Log.Warning("Unable to remove settings and projects because of error.", e);
                return "Unable to remove settings and projects because of a non-fatal error. " +
                       "The connector should work as expected.";
            }
        }
    }
}
