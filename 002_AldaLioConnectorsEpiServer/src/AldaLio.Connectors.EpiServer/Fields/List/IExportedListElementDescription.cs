/*
 * Describes an exported list element by its list position and its exported field descriptions.
 */
using AldaLio.Connectors.Core.Fields;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Fields.List
{
    public interface IExportedListElementDescription
    {
        int Index { get; }

        IReadOnlyCollection<ExportedFieldDescription> FieldDescriptions { get; }
    }
}
