/*
 * Extends the core field contract with a flag saying whether the field is required.
 */
using AldaLio.Connectors.Core.Fields;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal interface IEpiserverField : IField
    {
        bool IsRequired { get; }
    }
}
