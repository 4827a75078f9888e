/*
 * Reports the host as Episerver and its version as that of the loaded EPiServer assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using AldaLio.Connectors.Core;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiserverEnvironment : ConnectorEnvironment
    {
        public override string HostName => "Episerver";

        public override string HostVersion
        {
            get
            {
                var episerverAssemblyName = GetLoadedEpiserverAssembly();
                return episerverAssemblyName.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// First throws if no loaded assembly is named exactly "EPiServer", so HostVersion fails
        /// rather than returning null.
        /// </summary>
        private static Assembly GetLoadedEpiserverAssembly()
        {
            return AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name.Equals("EPiServer", StringComparison.Ordinal));
        }
    }
}
