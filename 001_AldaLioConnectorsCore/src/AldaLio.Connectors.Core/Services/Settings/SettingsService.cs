/*
 * Reads, saves and checks connector settings for the settings endpoints. Each reading method loads
 * the settings from the repository, turns them into the shape its caller needs through the
 * mappers, and wraps the result in a response. SaveSettings works the other way and returns
 * nothing. Every method logs and rethrows on failure, so errors reach the web layer as exceptions,
 * not as error responses.
 */
namespace AldaLio.Connectors.Core.Services.Settings {
    using System;
    using System.Linq;
    using ErrorMessages;
    using Core.Settings;
    using Response;

    public class SettingsService {
        private readonly IConnectorSettingsRepository connectorSettingsRepository;
        private readonly ISettingsMapper settingsMapper;
        private readonly IProjectSettingsMapper projectSettingsMapper;
        private readonly IConnectorEnvironment connectorEnvironment;

        public SettingsService(
            IConnectorSettingsRepository connectorSettingsRepository,
            ISettingsMapper settingsMapper,
            IProjectSettingsMapper projectSettingsMapper,
            IConnectorEnvironment connectorEnvironment) {
            this.connectorSettingsRepository = connectorSettingsRepository;
            this.settingsMapper = settingsMapper;
            this.projectSettingsMapper = projectSettingsMapper;
            this.connectorEnvironment = connectorEnvironment;
        }

        public IResponse GetAllSettings() {
            try {
                var connectorSettings = connectorSettingsRepository.GetConnectorSettings();
                var settings = settingsMapper.FromConnectorSettings(connectorSettings);
                var details = CreateConnectorInformation();

                return new OkResponse(new SettingsResponse(settings, details));
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while getting settings.", e);
                throw;
            }
        }

        private ConnectorInformation CreateConnectorInformation() {
            return new ConnectorInformation(
                connectorEnvironment.ConnectorVersion.ToString(3),
                connectorEnvironment.HostName);
        }

        public void SaveSettings(SettingsDto request) {
            try {
                var connectorSettings = this.settingsMapper.ToConnectorSettings(request);
                // The DTO is fully mapped before anything is saved, so a mapping failure leaves
                // the stored settings untouched.
                this.connectorSettingsRepository.SaveSettings(connectorSettings);
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while saving settings.", e);
                throw;
            }
        }

        public IResponse GetProjectStepSettings() {
            try {
                var connectorSettings = this.connectorSettingsRepository.GetConnectorSettings();
                return new OkResponse(this.projectSettingsMapper.MapFrom(connectorSettings));
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while getting settings for project step.", e);
                throw;
            }
        }

        public IResponse GetLanguageStepSettings() {
            try {
                return new OkResponse(
                    new LanguageMappingResponse(
                        this.connectorSettingsRepository.GetConnectorSettings().LanguageMappings.Select(ToApiLanguageMapping).ToArray()));
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while getting settings for languages step.", e);
                throw;
            }
        }

        public IResponse CheckConnectorConfiguration(string language) {
            try {
                // The match compares the culture Name with ordinal, case-sensitive string
                // equality, so de-DE matches a de-DE mapping but de-de does not.
                var found = this.connectorSettingsRepository.GetConnectorSettings()
                    .LanguageMappings.Any(languageMapping => languageMapping.CmsLanguage.Name == language);

                if (found) {
                    return new OkResponse();
                } else {
                    // A missing mapping is reported as a 412, with the message template filled in
                    // with the requested language.
                    return new PreconditionFailedResponse(
                        new ErrorInformation(string.Format(ErrorMessages.cultureMappingNotFound, language)));
                }
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while checking connector configuration.", e);
                throw;
            }
        }

        /// <summary>
        /// Static because it uses no instance state; it is passed as a method group to the Select
        /// above.
        /// </summary>
        private static LanguageMapping ToApiLanguageMapping(ILanguageMapping languageMapping) {
            return new LanguageMapping(languageMapping.CmsLanguage, languageMapping.CynevexLanguage);
        }
    }
}
