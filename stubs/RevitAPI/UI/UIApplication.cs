// Stand-in for the Revit API (not the host's code): UI application objects, commands and their data.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
namespace Autodesk.Revit.UI
{
	public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }
	public interface IExternalCommand { Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements); }
	public interface IExternalCommandAvailability { bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories); }
	public interface IExternalApplication { Result OnStartup(UIControlledApplication application); Result OnShutdown(UIControlledApplication application); }
	public class ExternalCommandData
	{
		public ExternalCommandData(UIApplication app) { Application = app; }
		public UIApplication Application { get; set; }
		public View View => Application?.ActiveUIDocument?.ActiveView;
	}
	public class UIDocument
	{
		public UIDocument(Document doc) { Document = doc; }
		public Document Document { get; }
		public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
		public Selection.Selection Selection { get; } = new Selection.Selection();
	}
	public partial class UIApplication
	{
		public UIApplication(Autodesk.Revit.ApplicationServices.Application app) { Application = app; }
		public Autodesk.Revit.ApplicationServices.Application Application { get; }
		public UIDocument ActiveUIDocument { get; set; }
		public UIControlledApplication ControlledApplication { get; set; }
		public DockablePane GetDockablePane(DockablePaneId id) => ControlledApplication?.GetDockablePane(id) ?? throw new Exceptions.InvalidOperationException("The dockable pane is not registered.");
	}
	public class UIControlledApplication
	{
		readonly List<string> tabs = new List<string>();
		readonly Dictionary<string, List<RibbonPanel>> panels = new Dictionary<string, List<RibbonPanel>>();
		readonly Dictionary<Guid, DockablePane> panes = new Dictionary<Guid, DockablePane>();
		public UIControlledApplication(ControlledApplication app) { ControlledApplication = app; }
		public ControlledApplication ControlledApplication { get; }
		/// <summary>
		/// RibbonTabs and DockablePanes have no counterpart on Revit's UIControlledApplication;
		/// they expose what this stub recorded, and RibbonTabs hands out the live list, so a tab
		/// added through it gets no panel list.
		/// </summary>
		public IList<string> RibbonTabs => tabs;
		public IEnumerable<DockablePane> DockablePanes => panes.Values;
		public void CreateRibbonTab(string name)
		{
			if (string.IsNullOrEmpty(name) || tabs.Contains(name)) throw new Exceptions.ArgumentException("Tab '" + name + "' already exists or has no name.");
			tabs.Add(name); panels[name] = new List<RibbonPanel>();
		}
		/// <summary>
		/// Only the tab-and-name overload exists here; Revit also offers CreateRibbonPanel with a
		/// panel name alone, which puts the panel on the Add-Ins tab.
		/// </summary>
		public RibbonPanel CreateRibbonPanel(string tab, string name)
		{
			if (!panels.TryGetValue(tab, out var list)) throw new Exceptions.ArgumentException("Tab '" + tab + "' does not exist.");
			if (list.Any(p => p.Name == name)) throw new Exceptions.ArgumentException("Panel '" + name + "' already exists.");
			var p = new RibbonPanel(name, tab); list.Add(p); return p;
		}
		public List<RibbonPanel> GetRibbonPanels(string tab) => panels.TryGetValue(tab, out var l) ? l.ToList() : throw new Exceptions.ArgumentException("Tab '" + tab + "' does not exist.");
		public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
		{
			if (panes.ContainsKey(id.Guid)) throw new Exceptions.ArgumentException("The pane is already registered.");
			var data = new DockablePaneProviderData();
			provider.SetupDockablePane(data);
			panes[id.Guid] = new DockablePane(id, title, data);
		}
		public DockablePane GetDockablePane(DockablePaneId id) => panes.TryGetValue(id.Guid, out var p) ? p : throw new Exceptions.InvalidOperationException("The dockable pane is not registered.");
		public event EventHandler<ViewActivatedEventArgs> ViewActivated;
		public event EventHandler<DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged;
		/// <summary>The host calls these to fire the events.</summary>
		public void RaiseViewActivated(View previous, View current) => ViewActivated?.Invoke(this, new ViewActivatedEventArgs(previous, current));
		internal void RaiseVisibility(DockablePane p, bool shown) => DockableFrameVisibilityChanged?.Invoke(this, new DockableFrameVisibilityChangedEventArgs(p.Id, shown));
	}
}
namespace Autodesk.Revit.UI.Events
{
	public class ViewActivatedEventArgs : EventArgs
	{
		public ViewActivatedEventArgs(View previous, View current) { PreviousActiveView = previous; CurrentActiveView = current; }
		public View PreviousActiveView { get; }
		public View CurrentActiveView { get; }
		public Document Document => CurrentActiveView?.Document;
	}
	public class DockableFrameVisibilityChangedEventArgs : EventArgs
	{
		public DockableFrameVisibilityChangedEventArgs(DockablePaneId id, bool shown) { PaneId = id; DockableFrameShown = shown; }
		public DockablePaneId PaneId { get; }
		public bool DockableFrameShown { get; }
	}
}
