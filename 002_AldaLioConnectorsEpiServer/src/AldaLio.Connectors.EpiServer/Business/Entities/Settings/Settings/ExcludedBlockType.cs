/*
 * Stores one excluded block type id as a Dynamic Data Store record; TypeId is nullable, so it may
 * be unset.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings.Settings
{
    [Serializable]
    public class ExcludedBlockType : IDynamicData
    {
        public int? TypeId { get; set; }

        public Identity Id { get; set; }
    }
}
