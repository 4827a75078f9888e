/*
 * Declares deciding whether a migration runs, given migration, storage and connector versions.
 */
using System;

namespace AldaLio.Connectors.Core.Migration
{
    public interface IMigrationExecutionPredicate
    {
        bool ShouldRunVersionMigration(Version migrationVersion, Version storageVersion, Version connectorVersion);
    }
}
