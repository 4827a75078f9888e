using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    /// <summary>
    /// List items hold per-template settings; the properties below sit outside the list and are
    /// untouched by list operations such as Add or Clear.
    /// </summary>
    [Serializable]
    public class FieldSettings: List<FieldSetting>
    {        
        /// <summary>
        /// List of page types which should not be shown in the globalization view
        /// </summary>
        public ExcludedPageTypes ExcludedPageTypes { get; set; }

        /// <summary>
        /// List of block types which should not be shown in the globalization view
        /// </summary>
        public ExcludedBlockTypes ExcludedBlockTypes { get; set; }

        /// <summary>
        /// List of field ids which should be hidden for all templates in the globalization view
        /// </summary>
        public ExcludedFields ExcludedFields { get; set; } 

        /// <summary>
        /// List of metadata properties which should be excluded in the connector
        /// </summary>
        public ExcludedMetadataProperties ExcludedMetadataProperties { get; set; }
    }
}
