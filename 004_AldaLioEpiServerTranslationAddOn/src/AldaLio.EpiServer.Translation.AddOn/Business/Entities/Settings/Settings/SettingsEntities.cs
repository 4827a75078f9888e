/*
 * Settings records for the add-on, persisted as EPiServer dynamic data: a connection, a global
 * setting, and exclusions by page type, block type, field or page-type property. Each stored
 * record implements IDynamicData and carries an Identity Id, while the List-derived collection
 * types group those records, and FieldSettings combines a list of field settings with all four
 * exclusion lists.
 */
namespace AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings
{
    using System;
    using System.Collections.Generic;

    using EPiServer.Data;
    using EPiServer.Data.Dynamic;

    [Serializable]
    public class Connection : IDynamicData
    {

        /// <summary>
        /// Identity required by IDynamicData so the dynamic data store can locate and update this
        /// record.
        /// </summary>
        public Identity Id { get; set; }

        public string Key { get; set; }

        public string Endpoint { get; set; }

        public bool DemoMode { get; set; }
    }


    [Serializable]
    public class ExcludedBlockType : IDynamicData
    {
        /// <summary>
        /// Nullable, so a stored exclusion may carry no type id.
        /// </summary>
        public int? TypeId { get; set; }

        public Identity Id { get; set; }
    }

    [Serializable]
    public class ExcludedBlockTypes : List<ExcludedBlockType>
    {
    }

    [Serializable]
    public class ExcludedField : IDynamicData
    {
        public int? FieldId { get; set; }
        public Identity Id { get; set; }
    }

    [Serializable]
    public class ExcludedFields: List<ExcludedField>{} 

    [Serializable]
    public class ExcludedMetadataProperties : List<ExcludedMetadataProperty>
    { }

    [Serializable]
    public class ExcludedMetadataProperty : IDynamicData
    {
        public Identity Id { get; set; }
        /// <summary>
        /// Pairs with PropertyName, so the exclusion names one property on one page type.
        /// </summary>
        public int? PageTypeId { get; set; }
        public string PropertyName { get; set; }
    }
    
    [Serializable]
    public class ExcludedPageType : IDynamicData
    {
        public int? TypeId { get; set; }

        public Identity Id { get; set; }
    }

    [Serializable]
    public class ExcludedPageTypes : List<ExcludedPageType>
    {}


    /// <summary>
    /// Being a List, its items are the field settings themselves; the four exclusion lists are
    /// separate properties that stay null unless assigned.
    /// </summary>
    [Serializable]
    public class FieldSettings : List<Entities.Settings.FieldSetting>
    {
        public ExcludedPageTypes ExcludedPageTypes { get; set; }
        public ExcludedBlockTypes ExcludedBlockTypes { get; set; }
        public ExcludedFields ExcludedFields { get; set; }
        public ExcludedMetadataProperties ExcludedMetadataProperties { get; set; }

    }

    [Serializable]
    public class GlobalSetting : IDynamicData
    {
        public string ProjectNamePrefix { get; set; }

        public int MaximumBasketItems { get; set; }

        public Identity Id { get; set; }

    }
}
