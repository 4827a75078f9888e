/*
 * Holds the project name prefix and basket item limit unchecked; ConnectorSettings falls back to a
 * null prefix and a limit of 0.
 */
namespace AldaLio.EpiServer.Translation.AddOn.Settings
{
    public class GlobalSettings
    {
        public string ProjectNamePrefix { get; }

        public int BasketItemLimit { get; }

        public GlobalSettings(string projectNamePrefix, int basketItemLimit)
        {
            ProjectNamePrefix = projectNamePrefix;
            BasketItemLimit = basketItemLimit;
        }
    }
}
