using EPiServer.Shell.ViewComposition;

namespace AldaLio.Connectors.EpiServer
{
    /// <summary>
    /// Marker attribute class only
    /// </summary>
    [Component(PlugInAreas = "/episerver/cms/assets", Categories = "cms", WidgetType = "aldalio/translation/AddToBasketGadget", LanguagePath = "/localization/LWEPIServerConnector")]
    public class AddToBasketGadget
    {
    }
}
