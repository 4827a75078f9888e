/*
 * Converts the global settings, a project-name prefix and a basket item limit, to a storable form
 * and back, leaving both values unchanged.
 */
namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    public class GlobalSettingsDto {
        public string ProjectNamePrefix { get; set; }
        /// <summary>
        /// If it is missing from the JSON, it deserializes as 0.
        /// </summary>
        public int BasketItemLimit { get; set; }

        public AddOn.Settings.GlobalSettings ToGlobalSettings() {
            return new AddOn.Settings.GlobalSettings(ProjectNamePrefix, BasketItemLimit);
        }

        public static GlobalSettingsDto FromGlobalSettings(AddOn.Settings.GlobalSettings globalSettings) {
            return new GlobalSettingsDto {
                ProjectNamePrefix = globalSettings.ProjectNamePrefix,
                BasketItemLimit = globalSettings.BasketItemLimit
            };
        }
    }
}
