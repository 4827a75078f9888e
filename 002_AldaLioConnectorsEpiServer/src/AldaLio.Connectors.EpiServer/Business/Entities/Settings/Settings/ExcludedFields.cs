/*
 * Serializable list of ExcludedField records, with no members beyond those of List.
 */
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    [Serializable]
    public class ExcludedFields : List<ExcludedField>
    {
    }
}
