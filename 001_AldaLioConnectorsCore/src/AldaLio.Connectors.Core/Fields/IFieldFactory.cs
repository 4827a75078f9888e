/*
 * Declares building the field list for a given item.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Fields
{
    public interface IFieldFactory
    {
        IReadOnlyCollection<IField> CreateFields(IItem item);
    }
}
