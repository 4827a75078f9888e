/*
 * Stores one excluded field id as a Dynamic Data Store record; FieldId is nullable, so it may be
 * unset.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    [Serializable]
    public class ExcludedField : IDynamicData
    {
        public int? FieldId { get; set; }
        public Identity Id { get; set; }
    }
}
