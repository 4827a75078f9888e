/*
 * Holds one document's state as plain data: its numeric id, status name and description, exception
 * text, an item path and a translated item path.
 */
namespace AldaLio.Connectors.EpiServer.Business.Entities.Dtos
{
    public class DocumentPoco
    {
        /// <summary>
        /// ItemKey in EPi
        /// </summary>
        public int DocumentId { get; set; }
        public string StatusDescription { get; set; }
        public string StatusName { get; set; }
        public string Exception { get; set; }
        public string TranslatedItemPath { get; set; }
        public string ItemPath { get; set; }
    }
}
