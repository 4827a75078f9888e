/*
 * Immutable global connector settings: a prefix for project names and a limit on the number of
 * basket items, both fixed at construction.
 */
using AldaLio.Connectors.Core.Exceptions;

namespace AldaLio.Connectors.Core.Settings
{
    public class GlobalSettings
    {
        public GlobalSettings(string projectNamePrefix, int basketItemLimit)
        {
            ProjectNamePrefix = projectNamePrefix;
            BasketItemLimit = basketItemLimit;
        }

        public string ProjectNamePrefix { get; }
        public int BasketItemLimit { get; }
    }
}
