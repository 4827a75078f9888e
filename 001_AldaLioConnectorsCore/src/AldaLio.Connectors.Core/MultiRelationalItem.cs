using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Settings;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core
{
    /// <summary>
    /// Used for items that can have multiple relations.
    /// </summary>
    public class MultiRelationalItem : Item
    {
        /// <summary>
        /// Adds nothing to Item; the subtype alone marks that the item can have multiple relations.
        /// </summary>
        public MultiRelationalItem(Id id, string name, int version, Id parentId, Id templateId, List<Field> fields, ILanguageMapping languageMapping) : base(id, name, version, parentId, templateId, fields, languageMapping)
        {
        }
    }
}
