using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Dtos
{
    public class ProjectPoco
    {
        /// <summary>
        /// Id of the created project in LLC
        /// </summary>
        public Guid EpiProjectId { get; set; }
        public string StatusDescription { get; set; }
        public string StatusName { get; set; }
        public string ProjectName { get; set; }
        public string CreatedBy { get; set; }
        /// <summary>
        /// Nullable, so a project without a known count stays distinct from zero words.
        /// </summary>
        public int? WordCount { get; set; }
        
        /// <summary>
        /// Value which comes from the translation service. Date is not always in the same timezone
        /// </summary>
        public string Created { get; set; }

        /// <summary>
        /// Nullable and separate from Created, which keeps the raw text; nothing here keeps the two
        /// in sync.
        /// </summary>
        public DateTimeOffset? CreatedDatetime { get; set; }

        /// <summary>
        /// Id of the created project in language Studio
        /// </summary>
        public int LwProjectId { get; set; }

        /// <summary>
        /// Url to Cynevex
        /// </summary>
        public string CynevexUrl { get; set; }
        public string Exception { get; set; }
    }
}
