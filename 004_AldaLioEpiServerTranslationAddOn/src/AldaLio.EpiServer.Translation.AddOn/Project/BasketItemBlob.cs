/*
 * Holds one basket entry, made up of a content reference with owner, name, path, version, language
 * and parent, plus the template id and per-field metadata. It also carries two optional document
 * ids. Failures are recorded in an error description, an error code and a separate CMS error code.
 */
using System.Collections.Generic;
using AldaLio.EpiServer.Translation.AddOn.Basket;

namespace AldaLio.EpiServer.Translation.AddOn.Project
{
    public class BasketItemBlob
    {
        public string ContentReference { get; set; }
        public string OwnerLogin { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Version { get; set; }
        public string Language { get; set; }
        public string ParentReference { get; set; }
        public int TemplateId { get; set; }
        public List<FieldMetadataBlob> FieldMetadatas { get; set; }
        public int? ValidDocumentId { get; set; }
        public int? UploadDocumentId { get; set; }
        public string ErrorDescription { get; set; }
        public int Error { get; set; }
        public int CmsError { get; set; }
    }
}
