/*
 * Adapts the static Translation.Client library to the connector's ITranslationClientLibrary
 * interface. The constructor writes connection and telemetry values into
 * Translation.Client.Settings. These are static, so the whole process shares them, and each new
 * instance overwrites them; they must be set before any upload or lookup. UploadDocument flattens
 * an exported item's frames and uploads them as one document, attaching the preview link only when
 * it is present and short enough. FindDocument fetches an uploaded document, and both methods wrap
 * their result in DocumentWrapper. UploadHtmlPreview copies a stored zip into a drop folder when
 * that feature toggle is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Api
{
    internal class TranslationClientLibraryWrapper : ITranslationClientLibrary
    {
        private readonly IFileStorage fileStorage;
        private readonly IFeatureToggles featureToggles;

        public TranslationClientLibraryWrapper(
            IConnectorSettingsRepository settingsRepository,
            IConnectorEnvironment connectorEnvironment,
            IFileStorage fileStorage,
            IFeatureToggles featureToggles)
        {
            this.fileStorage = fileStorage;
            this.featureToggles = featureToggles;
            // Settings are read once here, so later changes in the repository take effect only
            // when a new wrapper is built.
            ConfigureConnection(settingsRepository.GetConnectorSettings().ConnectionSettings);
            ConfigureTelemetry(connectorEnvironment);
        }

        private static void ConfigureConnection(IConnectionSettings connectionSettings)
        {
            // A missing settings object and a missing endpoint both throw ConnectorNotConfigured,
            // and they do so before any static setting is written.
            if (connectionSettings?.Endpoint == null)
            {
                throw new ConnectorNotConfigured();
            }

            // A missing key is stored as an empty string rather than null.
            Translation.Client.Settings.PrivateKey = connectionSettings.Key ?? String.Empty;
            Translation.Client.Settings.ServicesUrl = connectionSettings.Endpoint;
        }

        private static void ConfigureTelemetry(IConnectorEnvironment connectorEnvironment)
        {
            Translation.Client.Settings.VendorApplicationName = "AldaLio-Connector";
            Translation.Client.Settings.VendorApplicationVersion = connectorEnvironment.InformationalConnectorVersion;
            Translation.Client.Settings.VendorHostName = "Client-System";
            Translation.Client.Settings.VendorHostVersion = ApplyRequiredHostVersionFormat(connectorEnvironment.HostName, connectorEnvironment.HostVersion);
        }

        private static string ApplyRequiredHostVersionFormat(string hostName, string hostVersion)
        {
            // Example: host name "Cms" and version "10.2" give "Cms-10.2"; a null part becomes an
            // empty string, so a null version gives "Cms-".
            return $"{hostName}-{hostVersion}";
        }

        public Task<int> GetMaxDocumentsPerProject()
        {
            return Translation.Client.Project.MaxDocumentsPerProject.Value;
        }

        public async Task<IDocument> UploadDocument(
            ExportedItem exportedItem,
            CultureInfo language,
            Id previewPackageId,
            CancellationToken cancellationToken)
        {
            // Frames of all exported fields are joined in field order into one sequence;
            // SelectMany is deferred, so nothing is read until the upload enumerates it.
            var frames = exportedItem.ExportedFields.SelectMany(f => f.ExportedFrames);
            var metadata = new ReadOnlyDictionary<string, string>(
                new Dictionary<string, string>());
            var comment = $"{exportedItem.Name} item";

            var isPreviewUrlTooLong = IsPreviewUrlTooLong(exportedItem.PreviewLink);

            if (isPreviewUrlTooLong)
            {
                ConnectorContext.Log.Warning($"Preview URL for item \"{exportedItem.Name}\" ({exportedItem.Id}) is too long and will be ignored.");
            }

            // The preview link is sent only when it is present and at most 256 characters long; a
            // 300-character link is logged above, and the document is uploaded as if it had no
            // link.
            Document document = exportedItem.PreviewLink == null || isPreviewUrlTooLong ?
                await CreateUploadedDocument(language, cancellationToken, frames, metadata, comment) :
                await CreateUploadedDocumentWithPreviewLink(exportedItem, language, cancellationToken, frames, metadata, comment);
            
            return new DocumentWrapper(document);
        }

        private static bool IsPreviewUrlTooLong(Uri previewLink)
        {
            if (previewLink == null)
            {
                return false;
            }

            // The limit applies to the full string form of the URI, so a link of exactly 256
            // characters is still accepted.
            return previewLink.ToString().Length > 256;
        }

        private static async Task<Document> CreateUploadedDocumentWithPreviewLink(
            ExportedItem exportedItem,
            CultureInfo language,
            CancellationToken cancellationToken,
            System.Collections.Generic.IEnumerable<UniqueFrame> frames,
            System.Collections.Generic.IReadOnlyDictionary<string, string> metadata,
            string comment)
        {
            // Each upload gets a freshly generated GUID string as its first argument, so repeated
            // uploads of one item never share that value.
            return await Translation.Client.Document.UploadAsync(
                Guid.NewGuid().ToString(),
                frames,
                metadata,
                comment,
                language,
                exportedItem.PreviewLink,
                cancellationToken);
        }

        private static async Task<Document> CreateUploadedDocument(
            CultureInfo language,
            CancellationToken cancellationToken,
            System.Collections.Generic.IEnumerable<UniqueFrame> frames,
            System.Collections.Generic.IReadOnlyDictionary<string, string> metadata,
            string comment)
        {
            return await Translation.Client.Document.UploadAsync(
                Guid.NewGuid().ToString(),
                frames,
                metadata,
                comment,
                language,
                cancellationToken);
        }

        public async Task<IDocument> FindDocument(int uploadedDocumentId, CancellationToken cancellationToken)
        {
            return new DocumentWrapper(await Translation.Client.Document.FindAsync(uploadedDocumentId, cancellationToken));
        }

        /// <summary>
        /// Returns null when no drop folder is configured. Otherwise it copies the item's stored
        /// "{itemId}.zip" into the drop folder under the same name, and File.Create replaces any
        /// file already there.
        /// </summary>
        public Id UploadHtmlPreview(Id itemId)
        {
            if (featureToggles.HtmlPreviewDropFolder == null)
            {
                return null;
            }

            var fileName = $"{itemId}.zip";

            using (var source = fileStorage.ReadAndDelete(fileName))
            using (var destination = File.Create(Path.Combine(
                featureToggles.HtmlPreviewDropFolder, fileName)))
            {
                source.CopyTo(destination);
                // The returned id is a new GuidId and is not derived from the item or from the
                // copied file.
                return new GuidId();
            }
        }
    }
}
