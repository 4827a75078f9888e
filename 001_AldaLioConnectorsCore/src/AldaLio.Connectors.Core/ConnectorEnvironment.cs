/*
 * Reports connector and host version details; the connector versions come from the assembly
 * metadata of whichever concrete subclass is running, while each subclass supplies the host name
 * and version itself.
 */
using System;
using System.Reflection;

namespace AldaLio.Connectors.Core
{
    public abstract class ConnectorEnvironment : IConnectorEnvironment
    {
        /// <summary>
        /// GetType() returns the runtime subclass, so a connector built in its own assembly reports
        /// that assembly's version rather than this base library's.
        /// </summary>
        public Version ConnectorVersion => GetType().Assembly.GetName().Version;

        public string InformationalConnectorVersion
        {
            get
            {
                // The informational version is free text set at build time, so it can hold more
                // than the four-part numeric version above.
                var attribute = GetType().Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                return attribute.InformationalVersion;
            }
        }

        public abstract string HostName { get; }

        public abstract string HostVersion { get; }
    }
}
