/*
 * Hooks the connector into EPiServer startup after the data layer is ready. It then runs, in a
 * fixed order, logging setup, data migrations, dynamic data store view repair, project monitoring
 * and the connector web API. Logging goes first because every later step reports its failures
 * through ConnectorContext.Log, which is assigned there. Each later step catches and logs its own
 * exceptions, so a failure in one does not stop the rest or the site's startup. Uninitialize does
 * nothing.
 */
using System;
using System.Web.Http;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.EpiServer.Initialization.Api;
using AldaLio.Connectors.EpiServer.Initialization.Migration;
using AldaLio.Connectors.EpiServer.Repository.Entities;
using AldaLio.Connectors.Web.Api.Initialization;

namespace AldaLio.Connectors.EpiServer.Initialization
{
    [InitializableModule]
    [ModuleDependency(typeof(DataInitialization))]
    public class AldaLioConnectorModule : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
            ConfigureLogging();
            RunDataMigrations();
            EnsureDatabaseViewsExist();
            StartMonitoringProjects();
            StartConnectorApi();
        }

        private static void ConfigureLogging()
        {
            ConnectorContext.Log = new EpiserverLog();
        }

        private static void RunDataMigrations()
        {
            try
            {
                ConnectorContext.Log.Info("Running data migration...");
                new EpiserverMigrationJob().Run();
                ConnectorContext.Log.Info("Data migration finished.");
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the startup goes on with the remaining
                // steps.
                ConnectorContext.Log.Error("An error occurred while running data migrations.", ex);
            }
        }

        private static void StartMonitoringProjects()
        {
            try
            {
                ProjectMonitorFactory.Create().Initialize();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Could not start project monitoring.", ex);
            }
        }

        private static void StartConnectorApi()
        {
            try
            {
                var configuration = new WebConfigConfiguration();
                // The same WebConfigConfiguration instance fills both configuration parameters of
                // the resolver.
                var controllerResolver = new EpiserverPureDiControllerResolver(configuration, configuration);
                // The API is attached to the application's global Web API configuration.
                new ConnectorApiInitializer(GlobalConfiguration.Configuration, new AuthorizeIfLoggedIn(), controllerResolver, configuration).Initialize();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Could not start the connector API.", ex);
            }
        }

        private static void EnsureDatabaseViewsExist()
        {
            // Each store name is handled in its own call, so a failure on one store does not skip
            // the others.
            foreach (var storeName in StoreName.All)
                EnsureDatabaseViewExists(storeName);
        }

        private static void EnsureDatabaseViewExists(string storeName)
        {
            try
            {
                var store = DynamicDataStoreFactory.Instance.GetStore(storeName);
                // Committing the store's current definition again is the step this code uses to
                // restore the store's database view.
                store.StoreDefinition.CommitChanges();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error($"Could not restore database view for store {storeName}.", ex);
            }
        }

        public void Uninitialize(InitializationEngine context)
        {
        }
    }
}
