/*
 * Configures the shared MigrationJob with a migration loader given this assembly, the Dynamic Data
 * Store version repository, the EPiServer environment and a version filter that ignores the major
 * number. It also supplies the two storage hooks: deleting the non-migratable stores and copying
 * the migratable ones into backups.
 */
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;
using AldaLio.Connectors.EpiServer.Repository.Entities;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    internal class EpiserverMigrationJob : MigrationJob
    {
        public EpiserverMigrationJob() : base(
             new AssemblyMigrationLoader(typeof(EpiserverMigrationJob).Assembly),
             new EpiserverStorageVersionRepository(),
             new EpiserverEnvironment(),
             new IgnoreMajorVersionNumber())
        {
            
        }

        protected override void WipeNonMigratableData()
        {
            var storeWiper = new StoreWiper();
            storeWiper.Wipe(StoreName.NonMigratable);
        }

        protected override void BackupMigratableData(System.Version storageVersion)
        {
            var storeBackupCreator = new StoreBackupCreator();
            // Backup store names end with the storage version, so backing up at 11.4.6 turns a
            // store X into X.11.4.6.
            storeBackupCreator.BackUp(StoreName.Migratable, storageVersion.ToString());
        }
    }
}
