/*
 * Defines the data shapes of the translation connector's settings. The four item mapping classes
 * share CynevexMappingBase, which pairs a Cynevex ID with a name and a default flag, while the
 * culture mapping pairs a CMS culture with a Cynevex culture. Each mapping class implements
 * IDynamicData, so it carries an Identity Id used by the EPiServer Dynamic Data Store.
 * EpiTranslationSetting groups connection, global and field settings with one list per mapping
 * kind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings
{
    /// <summary>
    /// No rule here limits Default to one mapping per kind, so several records may carry it at
    /// once.
    /// </summary>
    [Serializable]
    public abstract class CynevexMappingBase
    {
        public int CynevexId { get; set; }

        public string Name { get; set; }

        public Boolean Default { get; set; }
    }

    /// <summary>
    /// Does not derive from CynevexMappingBase, because it pairs two cultures rather than a Cynevex
    /// item ID with a name.
    /// </summary>
    [Serializable]
    public class EpiCultureMapping : IDynamicData
    {
        public Identity Id { get; set; }

        public CultureInfo CmsLanguage { get; set; }

        public CultureInfo CynevexLanguage { get; set; }
    }

    [Serializable]
    public class EpiInvoicingAccountMapping : CynevexMappingBase, IDynamicData
    {
        public Identity Id { get; set; }
    }

    [Serializable]
    public class EpiProductMapping : CynevexMappingBase, IDynamicData
    {
        public Identity Id { get; set; }
    }

    [Serializable]
    public class EpiTerminologyMapping : CynevexMappingBase, IDynamicData
    {
        public Identity Id { get; set; }
    }

    /// <summary>
    /// Not a Dynamic Data Store record itself, and none of its lists is initialized, so a new
    /// instance has null lists until they are assigned.
    /// </summary>
    [Serializable]
    public class EpiTranslationSetting
    {
        public AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.Connection Connection { get; set; }

        public AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.GlobalSetting GlobalSetting { get; set; }

        public List<EpiCultureMapping> CultureMappings { get; set; }

        public List<EpiTerminologyMapping> TerminologyMappings { get; set; }

        public List<EpiWorkAreaMapping> WorkAreaMappings { get; set; }

        public List<EpiProductMapping> ProductMappings { get; set; }

        public List<EpiInvoicingAccountMapping> InvoicingAccountMappings { get; set; }

        public AldaLio.EpiServer.Translation.AddOn.Business.Entities.Settings.Settings.FieldSettings FieldSettings { get; set; }
    }

    [Serializable]
    public class EpiWorkAreaMapping : CynevexMappingBase, IDynamicData
    {
        public Identity Id { get; set; }
    }
}
