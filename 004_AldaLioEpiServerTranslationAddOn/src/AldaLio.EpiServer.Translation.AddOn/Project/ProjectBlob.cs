/*
 * A stored translation project, with an identity, metadata, a link, its assignments, a demo flag,
 * a creation time, a word count, a status, error text and a Cynevex id. Migration requires a
 * non-empty identity ExternalId, which becomes the exported projectId.
 */
using System;
using System.Collections.Generic;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Project
{
    public class ProjectBlob : IDynamicData
    {
        public Identity Id { get; set; }
        public ProjectMetadataBlob Metadata { get; set; }
        public Uri Url { get; set; }
        public List<AssignmentBlob> Assignments { get; set; }
        public bool DemoMode { get; set; }
        public DateTime Created { get; set; }
        public int WordsNumber { get; set; }
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public int CynevexId { get; set; }
    }
}
