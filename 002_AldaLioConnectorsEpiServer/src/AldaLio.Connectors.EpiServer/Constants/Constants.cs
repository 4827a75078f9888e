/*
 * Holds the module's root URL name as a shared constant.
 */
namespace AldaLio.Connectors.EpiServer.Constants
{
    public class Constants
    {
        public const string ModuleUrlRootName = "AldaLio.Connector";
    }
}
