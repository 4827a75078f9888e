/*
 * Base class for scheduled jobs. The sealed Execute loads connector settings and returns a
 * translated "not configured" message when there are none. Otherwise it builds an ApiManager and
 * hands it to the subclass's Execute. A subclass can set Message to replace the default completion
 * text. Any other exception is logged with the job name and then rethrown.
 */
using EPiServer.Logging.Compatibility;
using EPiServer.PlugIn;
using EPiServer.Scheduler;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using System;

namespace AldaLio.Connectors.EpiServer.Jobs
{
    public abstract class ConnectorScheduledJob : ScheduledJobBase
    {
        protected ITranslationDictionary TranslationDictionary { get; } = new EpiTranslationDictionary();

        /// <summary>
        /// Holds the job's work, and runs only after settings exist and the ApiManager is built.
        /// </summary>
        protected abstract void Execute(ApiManager apiManager);

        protected string JobName => GetType().Name;

        protected string Message { get; set; }

        public sealed override string Execute()
        {
            try
            {
                var settingsRepository = ConnectorSettingsRepositoryFactory.Create();
                var settings = settingsRepository.GetConnectorSettings();
                if (settings == null)
                {
                    return ConnectorNotConfigured();
                }

                var apiManager = new ApiManager(TranslationClientLibraryFactory.Create(settingsRepository, new EpiserverEnvironment()));
                ConnectorContext.Log.Info($"Running {JobName} job.");
                Execute(apiManager);
                // When Message is null, the shared "jobCompleted" lookup is returned instead.
                return Message ?? TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "jobCompleted");
            }
            catch (ConnectorNotConfigured)
            {
                // Catches the same condition when it arrives as an exception, including one thrown
                // from the subclass, so it still ends with the message rather than a failure.
                return ConnectorNotConfigured();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error($"An error occurred while running the {JobName} job.", ex);
                // The rethrow passes the failure on to the caller of Execute after it has been
                // logged.
                throw;
            }
        }

        private string ConnectorNotConfigured() => TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "connectorIsNotConfigured");
    }
}
