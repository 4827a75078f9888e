/*
 * Exposes the shared settings web service for EPiServer, built through a new factory for each
 * instance. It also overrides request deserialization to use the EPiServer settings type.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.EpiServer.Settings.Api;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class Settings : SettingsWebService
    {
        public Settings() : base(CreateWebServiceFactory().CreateSettingsService())
        {
        }

        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }

        protected override SettingsDto DeserializeSettings(string request)
        {
            // The incoming JSON is read as EpiserverConnectorSettingsDto and returned typed as its
            // SettingsDto base.
            return JsonExtensions.JsonDeserialize<EpiserverConnectorSettingsDto>(request);
        }
    }
}
