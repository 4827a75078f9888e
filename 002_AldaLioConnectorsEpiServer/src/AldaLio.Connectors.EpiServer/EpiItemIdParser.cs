/*
 * Parses an item identifier string by handing it to ContentReferenceId.Parse.
 */
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiItemIdParser : IItemIdParser
    {
        public Id Parse(string value) => ContentReferenceId.Parse(value);
    }
}
