using AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings;
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings
{
    /// <summary>
    /// Page or Block type settings
    /// </summary>
    public class FieldSetting
    {
        /// <summary>
        /// Nullable, so an entry can exist without naming a page or block template.
        /// </summary>
        public Guid? TemplateId { get; set; }

        /// <summary>
        /// List of property names which should be hidden in the globalization view
        /// </summary>
        public List<ExcludedField> ExcludeFields { get; set; }
    }
}
