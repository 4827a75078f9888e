/*
 * Pairs an exported list element's description with the read-only collection of unique frames
 * exported for it.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    public interface IExportedListElement
    {
        IExportedListElementDescription Description { get; }

        IReadOnlyCollection<Core.UniqueFrame> ExportedFrames { get; }
    }
}
