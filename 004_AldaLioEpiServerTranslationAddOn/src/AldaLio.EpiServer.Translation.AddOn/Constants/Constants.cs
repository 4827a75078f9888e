namespace AldaLio.EpiServer.Translation.AddOn.Constants
{
    /// <summary>
    /// Constants in AldaLio connector.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Root name in module url.
        /// </summary>
        public const string ModuleUrlRootName = "AldalioConnector";
    }
}
