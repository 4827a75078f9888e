/*
 * Defines a list element that holds fields at an index, exports itself under a list property name
 * and imports from a description plus delivered frames.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    internal interface IListElement
    {
        int Index { get; }

        bool IsBlank { get; }

        IReadOnlyCollection<IField> Fields { get; }

        IExportedListElement Export(string listPropertyName);

        ImportedListElement Import(IExportedListElementDescription description, IReadOnlyCollection<UniqueFrame> deliveredFrames);
    }
}
