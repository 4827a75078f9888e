/*
 * Runs at site start-up once data initialization has finished. It installs the log that the
 * connector core uses, then runs the data migration job and logs its start and its end. If the
 * migration throws, the error is logged and start-up continues.
 */
using EPiServer.Data;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Migration;

namespace AldaLio.EpiServer.Translation.AddOn
{
    [InitializableModule]
    [ModuleDependency(typeof(DataInitialization))]
    public class AldaLioConnectorModule : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
            // The log must be set first, because RunDataMigrations writes through
            // ConnectorContext.Log.
            InitializeLog();
            RunDataMigrations();
        }

        private static void InitializeLog()
        {
            ConnectorContext.Log = new EpiserverLog();
        }

        private static void RunDataMigrations()
        {
            try
            {
                ConnectorContext.Log.Info("Running data migration...");
                var migrationJob = new EpiserverMigrationJob();
                migrationJob.Run();
                ConnectorContext.Log.Info("Data migration finished.");
            }
            catch (System.Exception exception)
            {
                ConnectorContext.Log.Error("An error occurred while running data migrations.", exception);
            }
        }

        /// <summary>
        /// There is nothing to undo on shutdown, and preload does no work.
        /// </summary>
        public void Uninitialize(InitializationEngine context)
        {
            
        }

        public void Preload(string[] parameters)
        {
            
        }
    }
}
