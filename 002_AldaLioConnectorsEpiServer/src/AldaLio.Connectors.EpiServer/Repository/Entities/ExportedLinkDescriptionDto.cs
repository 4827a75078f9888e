/*
 * Stores one exported link as its mapped link text and two frame Guids, with copies in both
 * directions.
 */
using System;
using EPiServer.Core;
using AldaLio.Connectors.EpiServer.Fields;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    public class ExportedLinkDescriptionDto
    {
        public string MappedLink { get; set; }
        public Guid TitleFrameId { get; set; }
        public Guid TextFrameId { get; set; }

        public static ExportedLinkDescriptionDto FromDescription(ExportedLinkDescription description)
        {
            return new ExportedLinkDescriptionDto
            {
                MappedLink = description.MappedLink,
                TextFrameId = description.TextFrameId,
                TitleFrameId = description.TitleFrameId
            };
        }

        public ExportedLinkDescription ToDescription()
        {
            // The arguments go in the order mapped link, text frame, title frame.
            return new ExportedLinkDescription(this.MappedLink, this.TextFrameId, this.TitleFrameId);
        }
    }
}
