/*
 * Groups a name prefix, a demo-mode flag, a basket item limit and a required workflow state. The
 * public constructor sets all four, the internal one leaves the defaults (null, false, 0, null),
 * and only this assembly can change them afterwards.
 */
namespace AldaLio.Connectors.Core.TranslationSettings
{
    public class MiscSettings
    {
        public string NamePrefix { get; internal set; }

        public bool EnableDemoMode { get; internal set; }

        public int MaximumBasketItems { get; internal set; }

        public string RequiredWorkflowState { get; internal set; }

        internal MiscSettings()
        {
        }

        public MiscSettings(string namePrefix, bool enableDemoMode, int maxBasketItems, string requiredWorkflowState)
        {
            NamePrefix = namePrefix;
            EnableDemoMode = enableDemoMode;
            MaximumBasketItems = maxBasketItems;
            RequiredWorkflowState = requiredWorkflowState;
        }
    }
}
