/*
 * Brings stored data up to the running connector's version. Run reads both versions and stops when
 * they are equal. Otherwise it loads the migrations and keeps the ones the predicate accepts,
 * sorted by ascending target version. It then calls the subclass hooks to wipe and back up data,
 * runs each migration, and finally records the connector version as the storage version.
 * Subclasses supply only the wipe and backup steps; the order of those steps is fixed here.
 */
namespace AldaLio.Connectors.Core.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class MigrationJob
    {
        private readonly IMigrationLoader migrationLoader;
        private readonly IStorageVersionRepository storageVersionRepository;
        private readonly IConnectorEnvironment connectorEnvironment;
        private readonly IMigrationExecutionPredicate executionPredicate;

        protected abstract void WipeNonMigratableData();

        protected abstract void BackupMigratableData(Version storageVersion);

        protected MigrationJob(IMigrationLoader migrationLoader, IStorageVersionRepository storageVersionRepository, IConnectorEnvironment connectorEnvironment, IMigrationExecutionPredicate executionPredicate)
        {
            this.migrationLoader = migrationLoader;
            this.storageVersionRepository = storageVersionRepository;
            this.connectorEnvironment = connectorEnvironment;
            this.executionPredicate = executionPredicate;
        }

        public void Run()
        {
            var storageVersion = storageVersionRepository.GetStorageVersion();
            var connectorVersion = connectorEnvironment.ConnectorVersion;

            // Only exact equality skips the run. If storage is newer than the connector, a
            // predicate like BetweenStorageAndConnectorVersion matches no migration. Wipe and
            // backup still run, and the stored version is set to the connector's.
            if (storageVersion.Equals(connectorVersion))
            {
                ConnectorContext.Log.Info("Skipping migration. Storage version is up to date.");
                return;
            }

            var migrations = migrationLoader.LoadMigrations();
            // The sequence is a lazy query. The predicate and sort run only when ExecuteSequence
            // enumerates it, which happens after wipe and backup.
            var migrationSequence = DetermineMigrationSequence(migrations, storageVersion, connectorVersion);

            WipeNonMigratableData();
            BackupMigratableData(storageVersion);
            ExecuteSequence(migrationSequence);
            // The new version is written only after every migration has returned. An exception
            // from any earlier step leaves the old storage version in place.
            UpdateStorageVersion(connectorVersion);

            ConnectorContext.Log.Info("Migration finished successfully.");
        }

        private IEnumerable<IVersionMigration> DetermineMigrationSequence(IEnumerable<IVersionMigration> migrations, Version storageVersion, Version connectorVersion)
        {
            // Example: with storage 1.0, connector 1.2 and migrations targeting 1.2, 1.0 and 1.1,
            // the filter drops 1.0 and the sort yields 1.1 then 1.2.
            return migrations
                .Where(m => executionPredicate.ShouldRunVersionMigration(m.TargetVersion, storageVersion, connectorVersion))
                .OrderBy(m => m.TargetVersion);
        }

        private static void ExecuteSequence(IEnumerable<IVersionMigration> migrationSequence)
        {
            foreach (var migration in migrationSequence)
            {
                ConnectorContext.Log.Info($"Running migration to version {migration.TargetVersion}...");
                var report = migration.Run();
                ConnectorContext.Log.Info(report);
            }
        }

        private void UpdateStorageVersion(Version connectorVersion)
        {
            ConnectorContext.Log.Info("Updating storage version...");
            storageVersionRepository.UpdateStorageVersion(connectorVersion);
            ConnectorContext.Log.Info("Storage version updated.");
        }
    }
}
