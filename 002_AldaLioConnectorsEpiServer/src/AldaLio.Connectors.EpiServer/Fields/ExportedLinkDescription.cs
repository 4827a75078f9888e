/*
 * Records, for one exported link, its mapped-link string and the ids of the text and title frames
 * created for it, so that import can find both frames again.
 */
using System;

namespace AldaLio.Connectors.EpiServer.Fields
{
    public class ExportedLinkDescription
    {
        public string MappedLink { get; }

        public Guid TextFrameId { get; }

        public Guid TitleFrameId { get; }

        public ExportedLinkDescription(string mappedLink, Guid textFrameId, Guid titleFrameId)
        {
            MappedLink = mappedLink;
            TextFrameId = textFrameId;
            TitleFrameId = titleFrameId;
        }
    }
}
