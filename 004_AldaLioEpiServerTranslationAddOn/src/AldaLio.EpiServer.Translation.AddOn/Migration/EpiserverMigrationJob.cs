/*
 * Adapts the shared MigrationJob base to EPiServer. Migrations are loaded from this assembly, and
 * the storage version is kept in the dynamic data store. Non-migratable stores are deleted
 * outright. Migratable stores are backed up under the current storage version before migrating.
 */
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities;

namespace AldaLio.EpiServer.Translation.AddOn.Migration
{
    class EpiserverMigrationJob : MigrationJob
    {
        public EpiserverMigrationJob()
            : base(new AssemblyMigrationLoader(typeof(EpiserverMigrationJob).Assembly),
            new EpiserverStorageVersionRepository(),
            new EpiserverEnvironment())
        {
        }

        protected override void WipeNonMigratableData()
        {
            new StoreWiper().Wipe(StoreName.NonMigratable);
        }

        protected override void BackupMigratableData(System.Version storageVersion)
        {
            // The version string becomes the backup store suffix, so version 3.3.4 produces
            // "<store>.3.3.4".
            new StoreBackupCreator().BackUp(StoreName.Migratable, storageVersion.ToString());
        }
    }
}
