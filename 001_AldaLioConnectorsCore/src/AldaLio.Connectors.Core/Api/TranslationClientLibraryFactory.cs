/*
 * Builds the translation client library with its default collaborators. Create takes only the
 * settings repository and connector environment. Every call builds a new wrapper with its own
 * temporary file storage and web config configuration, so instances share no file storage.
 */
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Api
{
    public static class TranslationClientLibraryFactory
    {
        public static ITranslationClientLibrary Create(
            IConnectorSettingsRepository settingsRepository,
            IConnectorEnvironment connectorEnvironment)
        {
            return new TranslationClientLibraryWrapper(
                settingsRepository,
                connectorEnvironment,
                new TemporaryFileStorage(),
                new WebConfigConfiguration());
        }
    }
}
