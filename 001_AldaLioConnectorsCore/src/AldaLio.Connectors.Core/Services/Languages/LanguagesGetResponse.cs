/*
 * Holds the platform cultures and the CMS languages that the languages endpoint returns together.
 */
namespace AldaLio.Connectors.Core.Services.Languages {
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Settings;

    public class LanguagesGetResponse {
        public LanguagesGetResponse(
            IEnumerable<CultureInfo> lwLanguages,
            IEnumerable<CmsLanguage> cmsLanguages) {
            // ToArray runs any deferred sequence passed in, such as a Select, right here instead
            // of later during serialization.
            this.LwLanguages = lwLanguages.ToArray();
            this.CmsLanguages = cmsLanguages.ToArray();
        }

        public IReadOnlyCollection<CultureInfo> LwLanguages { get; }

        public IReadOnlyCollection<CmsLanguage> CmsLanguages { get; }
    }
}
