/*
 * Result of importing one list element: the value to store and the frames that were used to
 * produce it.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using System.Collections.Generic;
    using Connectors.Core;

    public class ImportedListElement
    {
        public ImportedListElement(object translatedValue, IReadOnlyCollection<UniqueFrame> usedFrames)
        {
            this.TranslatedValue = translatedValue;
            // An empty collection means nothing was delivered for this element and the value is
            // left as it was.
            this.UsedFrames = usedFrames;
        }

        public object TranslatedValue { get; }

        public IReadOnlyCollection<UniqueFrame> UsedFrames { get; }
    }
}
