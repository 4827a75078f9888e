/*
 * Pairs an optional template id with the fields to exclude for it, and either can be null.
 */
namespace AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings
{
    using System;
    using System.Collections.Generic;

    public class FieldSetting
    {
        public Guid? TemplateId { get; set; }

        public List<Settings.ExcludedField> ExcludeFields { get; set; }
    }
}
