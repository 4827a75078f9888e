/*
 * Defines turning a proposed URL segment into the segment to use.
 */
namespace AldaLio.Connectors.EpiServer
{
    public interface IUrlSegmentGenerator
    {
        string Generate(string proposedSegment);
    }
}
