/*
 * Declares checking whether a field type is supported.
 */
using System;

namespace AldaLio.Connectors.Core.Fields
{
    public interface IFieldSupportCheck
    {
        bool IsFieldSupported(Type fieldType);
    }
}
