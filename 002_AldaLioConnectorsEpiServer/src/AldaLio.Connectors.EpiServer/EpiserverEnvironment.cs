/*
 * Reports the host as Episerver and gives its version as the version of the loaded EPiServer
 * assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using AldaLio.Connectors.Core;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiserverEnvironment : ConnectorEnvironment
    {
        public override string HostName => "Episerver";

        public override string HostVersion
            => GetLoadedEpiserverAssembly().GetName().Version.ToString();

        /// <summary>
        /// Matches the assembly's simple name exactly and case-sensitively. First throws when no
        /// such assembly is loaded, so HostVersion fails rather than returning null.
        /// </summary>
        private static Assembly GetLoadedEpiserverAssembly()
            => AppDomain.CurrentDomain
                .GetAssemblies()
                .First(a => a.GetName().Name.Equals(
                    "EPiServer",
                    StringComparison.Ordinal));
    }
}
