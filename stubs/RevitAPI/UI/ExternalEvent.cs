// Stand-in for the Revit API (not the host's code): external events. Raise runs the handler at once when the
// host has set ExternalEvent.CurrentApplication, else queues it until RunPending is called.
using System;
using System.Collections.Generic;
namespace Autodesk.Revit.UI
{
	public interface IExternalEventHandler { void Execute(UIApplication app); string GetName(); }
	public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }
	public class ExternalEvent : IDisposable
	{
		static readonly Queue<ExternalEvent> queue = new Queue<ExternalEvent>();
		readonly IExternalEventHandler handler;
		bool pending, disposed;
		ExternalEvent(IExternalEventHandler h) { handler = h; }
		/// <summary>Set by the host or a test: the UI application handed to the handlers.</summary>
		public static UIApplication CurrentApplication { get; set; }
		public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler ?? throw new Exceptions.ArgumentException("handler"));
		public ExternalEventRequest Raise()
		{
			if (disposed) return ExternalEventRequest.Denied;
			if (pending) return ExternalEventRequest.Pending;
			if (CurrentApplication == null) { pending = true; queue.Enqueue(this); return ExternalEventRequest.Accepted; }
			handler.Execute(CurrentApplication);
			return ExternalEventRequest.Accepted;
		}
		/// <summary>Runs the queued handlers with the given application (the host's idle loop).</summary>
		public static int RunPending(UIApplication app)
		{
			int n = 0;
			while (queue.Count > 0) { var e = queue.Dequeue(); e.pending = false; if (!e.disposed) { e.handler.Execute(app); n++; } }
			return n;
		}
		public void Dispose() => disposed = true;
	}
}
