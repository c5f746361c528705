// Stand-in for the Revit API (not the host's code): ribbon panel and button records (images kept as plain objects, so the records load without WPF).
using System.Collections.Generic;
namespace Autodesk.Revit.UI
{
	public class RibbonPanel
	{
		readonly List<RibbonItem> items = new List<RibbonItem>();
		internal RibbonPanel(string name, string tab) { Name = name; TabName = tab; }
		public string Name { get; set; }
		/// <summary>
		/// Title and Name share one value here; in Revit the Title is display text kept apart from
		/// the Name.
		/// </summary>
		public string Title { get => Name; set => Name = value; }
		public string TabName { get; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public IList<RibbonItem> GetItems() => items.AsReadOnly();
		public RibbonItem AddItem(RibbonItemData data)
		{
			if (items.Exists(i => i.Name == data.Name)) throw new Exceptions.ArgumentException("An item named '" + data.Name + "' is already on the panel.");
			// Data other than PushButtonData gives a plain RibbonItem here, while Revit builds the
			// matching item type.
			var item = data is PushButtonData p ? new PushButton(p) : new RibbonItem(data);
			items.Add(item); return item;
		}
		public override string ToString() => TabName + "/" + Name;
	}
	public class RibbonItemData
	{
		public RibbonItemData(string name) { Name = name; }
		public string Name { get; }
		public string Text { get; set; }
		public string ToolTip { get; set; }
		public object Image { get; set; }
		public object LargeImage { get; set; }
	}
	public class ButtonData : RibbonItemData
	{
		public ButtonData(string name, string text) : base(name) { Text = text; }
	}
	public class PushButtonData : ButtonData
	{
		public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text) { AssemblyName = assemblyName; ClassName = className; }
		public string AssemblyName { get; set; }
		public string ClassName { get; set; }
		public string AvailabilityClassName { get; set; }
	}
	public class RibbonItem
	{
		internal RibbonItem(RibbonItemData d) { Name = d.Name; ItemText = d.Text; ToolTip = d.ToolTip; Image = d.Image; LargeImage = d.LargeImage; }
		public string Name { get; }
		public string ItemText { get; set; }
		public string ToolTip { get; set; }
		public object Image { get; set; }
		public object LargeImage { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
	}
	public class PushButton : RibbonItem
	{
		internal PushButton(PushButtonData d) : base(d) { AssemblyName = d.AssemblyName; ClassName = d.ClassName; AvailabilityClassName = d.AvailabilityClassName; }
		public string AssemblyName { get; set; }
		public string ClassName { get; set; }
		public string AvailabilityClassName { get; set; }
	}
}
