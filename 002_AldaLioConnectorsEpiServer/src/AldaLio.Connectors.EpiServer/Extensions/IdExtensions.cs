/*
 * Unwraps connector Id values into EPiServer terms by casting. An Id of another concrete type
 * makes the cast throw InvalidCastException.
 */
using EPiServer.Core;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Extensions
{
    public static class IdExtensions
    {
        public static int GetIntId(this Id id) => ((IntId) id).Id;

        public static ContentReference ToContentReference(this Id id) => ((ContentReferenceId) id).ContentReference;
    }
}
