// Stands in for the AldaLio translation platform: its data file and the JSON shapes it sends and reads (as 005_Common's contracts name them).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AldaLio.TranslationPlatform
{
    internal enum ProjectStatus { Active = 0, Finished = 1, Cancelled = 2, InProgress = 3 }

    internal enum AssignmentStatus { InProgress = 0, Finished = 1, Cancelled = 2 }

    internal enum ValidationStatus { NotRequested = 0, Pending = 1, Succeeded = 2, Failed = 3 }

    internal static class Wire
    {
        // camelCase members (dictionary keys kept), enums as numbers, dates in the 7-digit round-trip form.
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
            DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffffK",
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };
    }

    internal class Data
    {
        public int MaxDocumentsPerProject;
        public int MaxDocumentSize;
        public List<Account> InvoicingAccounts;
        public List<Item> Products, WorkAreas, Terminologies;
    }

    internal class Item
    {
        public int Id;
        public string Name;
    }

    internal class Account : Item
    {
        public string Currency;
    }

    internal class StoredDocument
    {
        public int Id;
        public string Name, Language, ContentType;
        public byte[] Content;
        public ValidationStatus Status;
        public List<ValidationError> Errors;
        public DateTime ValidateAt;
    }

    internal class ValidationError
    {
        public int FrameIndex;
        public string Message;
    }

    internal class FrameDocument
    {
        public string Comment;
        public List<Frame> Frames;
        public Dictionary<string, string> Metadata;
        public string Preview;
    }

    internal class Frame
    {
        public string Comment;
        public Dictionary<string, string> Metadata;
        public string Text;
    }

    internal class CreatingProject
    {
        public string Briefing, CorrelationId, PurchaseOrderNumber, Title;
        public DateTime Deadline;
        public int InvoicingAccount, Terminology;
        public bool IsDemo;
        public int? Product, WorkArea;
        public int[] SourceDocuments;
        public string[] TargetLanguages;
    }

    internal class Project
    {
        public CreatedProject Info;
        public ProjectStatus Status;
    }

    internal class CreatedProject
    {
        public List<Assignment> Assignments;
        public string CorrelationId;
        public int Id;
        public string Title, Url;
    }

    internal class Assignment
    {
        public string Briefing;
        public DateTime Deadline;
        public List<AssignmentDocument> Documents;
        public int Id, InvoicingAccount, Product;
        public string PurchaseOrderNumber, SourceLanguage;
        public AssignmentStatus Status;
        public string TargetLanguage;
        public int Terminology;
        public int? WorkArea;
        [JsonIgnore] public DateTime? FinishAt;
    }

    internal class AssignmentDocument
    {
        public int? DeliveredDocument;
        public int SourceDocument;
    }

    internal class Statistics
    {
        public List<LanguageStatistics> Languages;
        public int TotalItems;
    }

    internal class LanguageStatistics
    {
        public string Language;
        public int? Traffic;
        public int TranslatedItems;
    }
}
