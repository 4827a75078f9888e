/*
 * Invoicing account mapping that adds a Dynamic Data Store Identity to the shared Cynevex id,
 * default flag and name.
 */
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Settings
{
    [Serializable]
    public class EpiInvoicingAccountMapping : CynevexMappingBase, IDynamicData
    {
        public Identity Id { get; set; }
    }
}
