// Stand-in for the Revit API (not the host's code): the application objects and their events.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
namespace Autodesk.Revit.ApplicationServices
{
	public class ControlledApplication
	{
		public ControlledApplication(string versionNumber = "2024") { VersionNumber = versionNumber; }
		public string VersionNumber { get; set; }
		public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
		public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;
		public event EventHandler<FileExportingEventArgs> FileExporting;
		/// <summary>The host calls these to fire the events.</summary>
		public void RaiseDocumentOpened(Document d) => DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(d));
		public void RaiseDocumentSavingAs(Document d, string path) => DocumentSavingAs?.Invoke(this, new DocumentSavingAsEventArgs(d, path));
		public void RaiseFileExporting(Document d, string path, ImportExportFileFormat format) => FileExporting?.Invoke(this, new FileExportingEventArgs(d, path, format));
	}
	public partial class Application : ControlledApplication
	{
		/// <summary>
		/// Application derives from ControlledApplication in this stub and so shares its events and
		/// raise methods; in Revit they are separate classes.
		/// </summary>
		public Application(string versionNumber = "2024") : base(versionNumber) { }
		public string SharedParametersFilename { get; set; } = "";
		public Creation.Application Create { get; } = new Creation.Application();
	}
}
namespace Autodesk.Revit.DB.Events
{
	/// <summary>
	/// Cancellable is fixed at false here. In Revit, pre-events such as DocumentSavingAs and
	/// FileExporting are cancellable.
	/// </summary>
	public class RevitAPIEventArgs : EventArgs { public bool Cancellable => false; }
	public class DocumentOpenedEventArgs : RevitAPIEventArgs { public DocumentOpenedEventArgs(Document d) { Document = d; } public Document Document { get; } }
	public class DocumentSavingAsEventArgs : RevitAPIEventArgs { public DocumentSavingAsEventArgs(Document d, string p) { Document = d; PathName = p; } public Document Document { get; } public string PathName { get; } }
	public class FileExportingEventArgs : RevitAPIEventArgs
	{
		public FileExportingEventArgs(Document d, string p, ImportExportFileFormat f) { Document = d; Path = p; Format = f; }
		public Document Document { get; }
		public string Path { get; }
		public ImportExportFileFormat Format { get; }
	}
}
