// Stand-in for the Revit API (not the host's code): dockable pane registry records.
using System;
namespace Autodesk.Revit.UI
{
	public class DockablePaneId : IEquatable<DockablePaneId>
	{
		public DockablePaneId(Guid guid) { Guid = guid; }
		public Guid Guid { get; }
		public bool Equals(DockablePaneId o) => !(o is null) && o.Guid == Guid;
		public override bool Equals(object o) => Equals(o as DockablePaneId);
		public override int GetHashCode() => Guid.GetHashCode();
		public static bool operator ==(DockablePaneId a, DockablePaneId b) => a is null ? b is null : a.Equals(b);
		public static bool operator !=(DockablePaneId a, DockablePaneId b) => !(a == b);
	}
	public enum DockPosition { Floating, Left, Right, Top, Bottom, Tabbed }
	public class DockablePaneState
	{
		public DockPosition DockPosition { get; set; } = DockPosition.Tabbed;
		public DockablePaneId TabBehind { get; set; }
	}
	public class DockablePaneProviderData
	{
		public object FrameworkElement { get; set; }
		public DockablePaneState InitialState { get; set; }
	}
	public interface IDockablePaneProvider { void SetupDockablePane(DockablePaneProviderData data); }
	public class DockablePane
	{
		internal DockablePane(DockablePaneId id, string title, DockablePaneProviderData data) { Id = id; Title = title; Data = data; shown = true; }
		bool shown;
		public DockablePaneId Id { get; }
		public string Title { get; }
		internal DockablePaneProviderData Data { get; }
		public bool IsShown() => shown;
		/// <summary>
		/// Show only sets the flag here and fires no DockableFrameVisibilityChanged event, while
		/// Revit raises that event when a hidden pane's frame is shown.
		/// </summary>
		public void Show() => shown = true;
	}
	public static class DockablePanes
	{
		public static class BuiltInDockablePanes
		{
			public static readonly DockablePaneId ProjectBrowser = new DockablePaneId(new Guid("00000000-0000-0000-0000-000000000001"));
		}
	}
}
