/*
 * JSON-bound criteria for the changed-items query: source language, start date and root item id.
 */
using System;

namespace AldaLio.Connectors.Core.Services.SmartAdd
{
   public class ChangedItemsQueryRequest
   {
      public string SourceLanguage { get; set; }

      public DateTimeOffset StartDate { get; set; }

      public string RootItemId { get; set; }
   }
}
