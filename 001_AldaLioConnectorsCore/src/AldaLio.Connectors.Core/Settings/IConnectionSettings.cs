/*
 * Connection details: a key, an endpoint Uri, and a flag for whether they are configured.
 */
using System;

namespace AldaLio.Connectors.Core.Settings
{
    public interface IConnectionSettings
    {
        string Key { get; }
        Uri Endpoint { get; }
        bool AreConfigured { get; }
    }
}
