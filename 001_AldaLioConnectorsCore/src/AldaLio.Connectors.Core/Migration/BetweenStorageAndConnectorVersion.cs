/*
 * Runs a migration only when its version is above the stored version and no higher than the
 * connector version.
 */
namespace AldaLio.Connectors.Core.Migration
{
    using System;

    public class BetweenStorageAndConnectorVersion : IMigrationExecutionPredicate
    {
        public virtual bool ShouldRunVersionMigration(Version migrationVersion, Version storageVersion, Version connectorVersion)
        {
            return migrationVersion > storageVersion && migrationVersion <= connectorVersion;
        }
    }
}
