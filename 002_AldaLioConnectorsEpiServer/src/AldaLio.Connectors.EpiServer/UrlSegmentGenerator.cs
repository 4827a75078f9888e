/*
 * Adapts EPiServer's URL segment generator to the connector's segment generator interface.
 */
using EPiServer.Web;

namespace AldaLio.Connectors.EpiServer
{
    internal class UrlSegmentGenerator : IUrlSegmentGenerator
    {
        private readonly EPiServer.Web.IUrlSegmentGenerator urlSegmentGenerator;

        /// <summary>
        /// Passes the proposed segment to EPiServer's Create and returns its result unchanged.
        /// </summary>
        public string Generate(string proposedSegment)
            => this.urlSegmentGenerator.Create(proposedSegment);

        public UrlSegmentGenerator(EPiServer.Web.IUrlSegmentGenerator urlSegmentGenerator)
        {
            this.urlSegmentGenerator = urlSegmentGenerator;
        }
    }
}
