/*
 * Holds the API key, endpoint and demo-mode flag; none is checked, and ConnectorSettings falls
 * back to null, null and false.
 */
using System;

namespace AldaLio.EpiServer.Translation.AddOn.Settings
{
    public class ConnectionSettings
    {
        public string Key { get; }

        public Uri Endpoint { get; }

        public bool IsDemoMode { get; }

        public ConnectionSettings(string key, Uri endpoint, bool isDemoMode)
        {
            Key = key;
            Endpoint = endpoint;
            IsDemoMode = isDemoMode;
        }
    }
}
