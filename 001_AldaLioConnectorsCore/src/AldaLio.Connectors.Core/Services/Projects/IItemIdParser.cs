/*
 * Declares parsing a string value into an Id.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public interface IItemIdParser
    {
        Id Parse(string value);
    }
}
