using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("EpiserverConnector")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("AldaLio")]
[assembly: AssemblyProduct("AldaLio.Connectors.Epiconnector.EpiserverConnector")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("c9343716-9500-4db8-ac93-7832bea74be8")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version
//      Build Number
//      Revision
//
[assembly: AssemblyVersion(AssemblyInfo.EpiserverMajorVersion + AssemblyInfo.ConnectorMinorAndBuildVersion)]
[assembly: AssemblyFileVersion(AssemblyInfo.EpiserverMajorVersion + AssemblyInfo.ConnectorMinorAndBuildVersion)]
[assembly: AssemblyInformationalVersion(AssemblyInfo.EpiserverMajorVersion + AssemblyInfo.ConnectorMinorAndBuildVersion)]

[assembly: InternalsVisibleTo("AldaLio.Connectors.EpiServer.11.Test")]

#region Version

internal class AssemblyInfo
{
    public const string EpiserverMajorVersion = "11";
    public const string ConnectorMinorAndBuildVersion = ".4.12";
}

#endregion
