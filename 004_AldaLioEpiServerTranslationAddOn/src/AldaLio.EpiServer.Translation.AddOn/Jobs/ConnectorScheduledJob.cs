/*
 * Base class for the connector's scheduled jobs. It gives each job instance its own translation
 * dictionary for looking up localized result messages.
 */
using EPiServer.Scheduler;

using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;

namespace AldaLio.EpiServer.Translation.AddOn.Jobs
{
    public abstract class ConnectorScheduledJob : ScheduledJobBase
    {
        protected ITranslationDictionary TranslationDictionary { get; } = new EpiTranslationDictionary();

        protected string ConnectorNotConfigured()
        {
            return TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "connectorIsNotConfigured");
        }
    }
}
