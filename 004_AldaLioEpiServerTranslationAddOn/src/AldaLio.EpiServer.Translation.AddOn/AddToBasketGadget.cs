/*
 * Registers an empty class as a component in the CMS assets area, shown through the named
 * client-side widget type.
 */
using EPiServer.Shell.ViewComposition;

namespace AldaLio.EpiServer.Translation.AddOn
{
    [Component(
        PlugInAreas = "/episerver/cms/assets",
        Categories = "cms",
        WidgetType = "aldalio.translation.AddToBasketGadget",
        LanguagePath = "/localization/LWEPIServerConnector")]
    public class AddToBasketGadget
    {
    }
}
