/*
 * Holds a key together with an endpoint configuration and reports whether both are present.
 */
using System;
using AldaLio.Connectors.Core.Configuration;

namespace AldaLio.Connectors.Core.Settings
{
    public class ConnectionSettings : IConnectionSettings
    {
        private readonly IEndpointConfiguration endpointConfiguration;
        public string Key { get; }
        /// <summary>
        /// Read from the configuration on every access rather than copied at construction.
        /// </summary>
        public Uri Endpoint => endpointConfiguration.Endpoint;

        public ConnectionSettings(string key, IEndpointConfiguration endpointConfiguration)
        {
            this.endpointConfiguration = endpointConfiguration;
            Key = key;
        }

        public bool AreConfigured
        {
            // A null, empty or whitespace key, or a null endpoint, makes this false, so settings
            // made by Default are never configured.
            get { return !string.IsNullOrWhiteSpace(Key) && Endpoint != null; }
        }

        public static ConnectionSettings Default(IEndpointConfiguration endpointConfiguration)
        {
            return new ConnectionSettings(string.Empty, endpointConfiguration);
        }
    }
}
