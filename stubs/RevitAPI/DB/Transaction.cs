// Stand-in for the Revit API (not the host's code): transactions (they mark state; changes are applied at once).
using System;
namespace Autodesk.Revit.DB
{
	public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }
	public abstract class TransactionBase : IDisposable
	{
		protected TransactionBase(Document doc, string name) { Document = doc; Name = name; }
		public Document Document { get; }
		public string Name { get; set; }
		public TransactionStatus Status { get; protected set; } = TransactionStatus.Uninitialized;
		public bool HasStarted() => Status == TransactionStatus.Started;
		public bool HasEnded() => Status == TransactionStatus.Committed || Status == TransactionStatus.RolledBack;
		public bool IsValidObject => true;
		public virtual TransactionStatus Start() { if (Status == TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has already started."); Document.OpenTransactions++; return Status = TransactionStatus.Started; }
		public TransactionStatus Start(string name) { Name = name; return Start(); }
		TransactionStatus End(TransactionStatus s) { if (Status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started."); Document.OpenTransactions--; return Status = s; }
		public TransactionStatus Commit() => End(TransactionStatus.Committed);
		/// <summary>
		/// Rolling back only sets the status and the open count; any change made during the
		/// transaction stays, unlike Revit, which discards it.
		/// </summary>
		public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);
		public void Dispose() { if (Status == TransactionStatus.Started) RollBack(); }
	}
	public class Transaction : TransactionBase { public Transaction(Document doc, string name = "") : base(doc, name) { } }
	public class SubTransaction : TransactionBase { public SubTransaction(Document doc) : base(doc, "") { } }
	public partial class Document
	{
		internal int OpenTransactions;
	}
}
