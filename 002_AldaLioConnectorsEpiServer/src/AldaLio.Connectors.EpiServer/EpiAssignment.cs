/*
 * Extends the core assignment with the id of the Episerver project that the imported items are
 * grouped into.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiAssignment : Assignment, IEpiAssignment
    {
        public EpiAssignment(int cynevexId, List<ITranslatedItem> translatedItems, ILanguageMapping sourceLanguageMapping, ILanguageMapping targetLanguageMapping) : base(cynevexId, translatedItems, sourceLanguageMapping, targetLanguageMapping)
        {
        }

        /// <summary>
        /// Stays null until an Episerver project is created for this assignment; the post-import
        /// action then sets it and saves the connector project.
        /// </summary>
        public int? EpiProjectId { get; set; }
    }
}
