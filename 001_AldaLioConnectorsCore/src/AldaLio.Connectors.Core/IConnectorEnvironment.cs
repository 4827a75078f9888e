/*
 * Connector version strings and the host system's name and version; the wrapper sends these as
 * telemetry.
 */
using System;

namespace AldaLio.Connectors.Core
{
    public interface IConnectorEnvironment
    {
        Version ConnectorVersion { get; }
        string InformationalConnectorVersion { get; }
        string HostName { get; }
        string HostVersion { get; }
    }
}
