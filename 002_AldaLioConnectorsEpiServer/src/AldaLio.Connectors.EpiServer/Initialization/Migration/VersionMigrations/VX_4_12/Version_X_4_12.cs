/*
 * Migration to 11.4.12 that runs MapPocoListElementsEmbeddedInBlocks over each stored project
 * fields entry through ProjectFieldsMigrator and returns that migrator's status message.
 */
using System;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_12
{
    public class Version_X_4_12 : IVersionMigration
    {
        public Version TargetVersion { get; } = new Version("11.4.12");

        public string Run()
        {
            return MigrateProjectFields();
        }

        private static string MigrateProjectFields()
        {
            var fieldsMigrator = new ProjectFieldsMigrator();

            return fieldsMigrator.Do(new MapPocoListElementsEmbeddedInBlocks());
        }
    }
}
