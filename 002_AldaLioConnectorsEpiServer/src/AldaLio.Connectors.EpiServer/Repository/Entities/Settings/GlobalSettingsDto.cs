/*
 * Copies the global settings, a project name prefix and a basket item limit, into a DTO and back.
 */
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class GlobalSettingsDto
    {
        public string ProjectNamePrefix { get; set; }
        public int BasketItemLimit { get; set; }

        /// <summary>
        /// Values are passed through without checks, so a stored limit of 0 or a null prefix
        /// reaches GlobalSettings unchanged.
        /// </summary>
        public GlobalSettings ToGlobalSettings()
        {
            return new GlobalSettings(ProjectNamePrefix, BasketItemLimit);
        }

        public static GlobalSettingsDto FromGlobalSettings(GlobalSettings globalSettings)
        {
            return new GlobalSettingsDto
            {
                ProjectNamePrefix = globalSettings.ProjectNamePrefix,
                BasketItemLimit = globalSettings.BasketItemLimit
            };
        }
    }
}
