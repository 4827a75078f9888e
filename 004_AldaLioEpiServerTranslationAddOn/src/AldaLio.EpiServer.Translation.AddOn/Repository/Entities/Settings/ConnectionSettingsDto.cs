/*
 * Converts connection settings to a storable form and back.
 */
using System;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    public class ConnectionSettingsDto {
        public string Key { get; set; }
        public string Endpoint { get; set; }
        public bool IsDemoMode { get; set; }

        public AddOn.Settings.ConnectionSettings ToConnectionSettings() {
            // A null, empty or whitespace-only Endpoint becomes a null Uri. Any other text must be
            // an absolute URI, or new Uri throws UriFormatException.
            Uri connectionUri = !string.IsNullOrWhiteSpace(Endpoint) ? new Uri(Endpoint) : null;
            return new AddOn.Settings.ConnectionSettings(Key, connectionUri, IsDemoMode);
        }

        public static ConnectionSettingsDto FromConnectionSettings(AddOn.Settings.ConnectionSettings connectionSettings) {
            return new ConnectionSettingsDto {
                Key = connectionSettings.Key,
                Endpoint = connectionSettings.Endpoint != null ? connectionSettings.Endpoint.OriginalString : null,
                IsDemoMode = connectionSettings.IsDemoMode
            };
        }
    }
}
