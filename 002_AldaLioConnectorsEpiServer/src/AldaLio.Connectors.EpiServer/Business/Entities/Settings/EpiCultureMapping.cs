/*
 * Pairs a CMS culture with a Cynevex culture in one record; implementing IDynamicData gives it an
 * Identity Id so it can be stored in the EPiServer Dynamic Data Store.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;
using System.Globalization;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings
{
    [Serializable]
    public class EpiCultureMapping : IDynamicData
    {
        public Identity Id { get; set; }

        /// <summary>
        /// Langauges in CMS
        /// </summary>
        public CultureInfo CmsLanguage { get; set; }

        /// <summary>
        /// Langauges in Cynevex
        /// </summary>
        public CultureInfo CynevexLanguage { get; set; }        
    }
}
