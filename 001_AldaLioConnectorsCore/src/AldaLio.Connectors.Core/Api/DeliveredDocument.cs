/*
 * Pairs a source document id with its delivered translated frames.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Api
{
    public class DeliveredDocument
    {
        public int Id { get; set; }
        public IEnumerable<UniqueFrame> DeliveredFrames { get; set; }
    }
}
