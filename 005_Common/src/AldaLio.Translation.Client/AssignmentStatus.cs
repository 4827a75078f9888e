using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client
{
	/// <summary>
	/// Describes document translation for a specific language pair in a project.
	/// </summary>
	public class Assignment
	{
		private readonly int id;
		private readonly IReadOnlyList<AssignmentDocument> documents;
		private readonly CultureInfo sourceLanguage;
		private readonly CultureInfo targetLanguage;
		private readonly string briefing;
		private readonly string purchaseOrderNumber;
		private readonly WorkArea workArea;
		private readonly Product product;
		private readonly InvoicingAccount invoicingAccount;
		private readonly Terminology terminology;
		private readonly DateTimeOffset deadline;
		private AssignmentStatus status;
		private Project parent;

		/// <summary>
		/// Gets Assignment unique identifier.
		/// </summary>
		public int Id { get { return id; } }

		/// <summary>
		/// Gets the source language to translate from.
		/// </summary>
		public CultureInfo SourceLanguage { get { return sourceLanguage; } }

		/// <summary>
		/// Gets the target language to translate to.
		/// </summary>
		public CultureInfo TargetLanguage { get { return targetLanguage; } }

		/// <summary>
		/// Gets the current assignment progress status.
		/// </summary>
		public AssignmentStatus Status { get { return status; } }

		/// <summary>
		/// Gets the assignment briefing message.
		/// </summary>
		public string Briefing { get { return briefing; } }

		/// <summary>
		/// Gets the purchase order identifier.
		/// </summary>
		public string PurchaseOrderNumber { get { return purchaseOrderNumber; } }

		/// <summary>
		/// Gets the translation workarea.
		/// </summary>
		public WorkArea WorkArea { get { return workArea; } }

		/// <summary>
		/// Gets product to be ordered from the language agency.
		/// </summary>
		public Product Product { get { return product; } }

		/// <summary>
		/// Gets the invoicing account.
		/// </summary>
		public InvoicingAccount InvoicingAccount { get { return invoicingAccount; } }

		/// <summary>
		/// Gets the terminology to use for specific translation.
		/// </summary>
		public Terminology Terminology { get { return terminology; } }

		/// <summary>
		/// Gets the translation delivery deadline.
		/// </summary>
		public DateTimeOffset Deadline { get { return deadline; } }

		/// <summary>
		/// Gets the list of documents in this assignment.
		/// </summary>
		public IReadOnlyList<AssignmentDocument> Documents { get { return documents; } }

		/// <summary>
		/// Gets project that created and monitors this assignment.
		/// </summary>
		public Project Parent { get { return parent; } }

		/// <summary>
		/// Initialized before the constructor body runs, so UpdateStatus in the constructor can
		/// already complete it. An assignment created as Finished or Cancelled is done from the
		/// start.
		/// </summary>
		private readonly TaskCompletionSource<object> finish = new TaskCompletionSource<object>();
		internal Assignment(int id, IEnumerable<AssignmentDocument> documents, CultureInfo sourceLanguage, CultureInfo targetLanguage, AssignmentStatus status,
			string briefing, string purchaseOrderNumber, WorkArea workArea, Product product, InvoicingAccount invoicingAccount, Terminology terminology, DateTimeOffset deadline)
		{
			this.id = id;
			// Copies the sequence once, so later changes to the caller's collection do not show
			// here. A null sequence throws.
			this.documents = documents.ToList();
			this.sourceLanguage = sourceLanguage;
			this.targetLanguage = targetLanguage;
			this.briefing = briefing;
			this.purchaseOrderNumber = purchaseOrderNumber;
			this.workArea = workArea;
			this.product = product;
			this.invoicingAccount = invoicingAccount;
			this.terminology = terminology;
			this.deadline = deadline;
			UpdateStatus(status);
		}

		/// <summary>
		/// Asynchronously waits for the status of this assignment to become either <see cref="AssignmentStatus.Finished"/> or <see cref="AssignmentStatus.Cancelled"/>.
		/// </summary>
		public Task WaitForFinishAsync()
		{
			return finish.Task;
		}

		/// <summary>
		/// Asynchronously waits for the status of this assignment to become either <see cref="AssignmentStatus.Finished"/> or <see cref="AssignmentStatus.Cancelled"/>.
		/// </summary>
		/// <param name="cancellationToken">Used to stop task waiting.</param>
		public Task WaitForFinishAsync(CancellationToken cancellationToken)
		{
			return finish.Task.WithCancellation(cancellationToken);
		}

		internal void UpdateStatus(AssignmentStatus newStatus)
		{
			status = newStatus;
			// A TaskCompletionSource completes only once. A second Finished or Cancelled status,
			// including one after the constructor's, throws InvalidOperationException after the
			// status field has already changed. Other statuses only update the field.
			switch (newStatus)
			{
				case AssignmentStatus.Finished:
					finish.SetResult(null);
					break;
				case AssignmentStatus.Cancelled:
					// Cancelled faults the task, so awaiting WaitForFinishAsync rethrows this
					// exception instead of returning.
					finish.SetException(new TranslationCanceledException("Translation was canceled for a given language by the translation agency."));
					break;
			}
		}

		internal void LinkParent(Project linkingParent)
		{
			// Only the first non-null link sticks. Linking null leaves the slot open for a later
			// call.
			if (parent != null)
			{
				throw new InvalidOperationException("A parent project was already linked before.");
			}
			parent = linkingParent;
		}
	}


	/// <summary>
	/// Represents document being translated
	/// </summary>
	public class AssignmentDocument
	{
		private readonly ValidatedDocument sourceDocument;
		private ValidatedDocument deliveredDocument;

		/// <summary>
		/// Gets the original, source document.
		/// </summary>
		public ValidatedDocument SourceDocument { get { return sourceDocument; } }

		/// <summary>
		/// Gets the translated, delivered document.
		/// </summary>
		public ValidatedDocument DeliveredDocument
		{
			get
			{
				// Stays unavailable until Deliver receives a non-null document. Delivering null
				// makes it throw again.
				if (deliveredDocument == null)
				{
					throw new InvalidOperationException("The delivered document in not available, because the parent assignment is not finished.");
				}
				return deliveredDocument;
			}
		}

		internal AssignmentDocument(ValidatedDocument sourceDocument)
		{
			this.sourceDocument = sourceDocument;
		}

		internal void Deliver(ValidatedDocument document)
		{
			// Each call replaces the previous delivery, so the last one wins.
			deliveredDocument = document;
		}
	}

}
