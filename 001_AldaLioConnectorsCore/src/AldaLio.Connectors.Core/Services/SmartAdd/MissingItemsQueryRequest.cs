/*
 * JSON-bound criteria for the missing-items query: both languages, root item id and whether to
 * include items being translated.
 */
namespace AldaLio.Connectors.Core.Services.SmartAdd
{
   public class MissingItemsQueryRequest
   {
      public string SourceLanguage { get; set; }
      public string TargetLanguage { get; set; }
      public string RootItemId { get; set; }
      public bool IncludeItemsBeingTranslated { get; set; }
   }
}
