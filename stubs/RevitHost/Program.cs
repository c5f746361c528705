// Stand-in for the host program (the host's part only): loads Alviria.dll as the host does, creates
// ZenveRix.Ixnotec.Plugin_Ixnotec, calls OnStartup with a stand-in UIControlledApplication and prints
// the result and the ribbon it built. A message box the add-in shows is read out and closed, as a user would.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

namespace RevitHost
{
	static class Program
	{
		static int Main(string[] args)
		{
			string version = args.Length > 0 ? args[0] : "2024";
			string dll = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Alviria.dll");
			var timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in System.Windows.Forms.Application.OpenForms)
				{
					var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
					Console.WriteLine("Message: " + (text ?? f.Text));
					f.Close();
					return;
				}
			};
			timer.Start();
			var app = new UIControlledApplication(new ControlledApplication(version));
			var addin = (IExternalApplication)Assembly.LoadFrom(dll).CreateInstance("ZenveRix.Ixnotec.Plugin_Ixnotec");
			Result result = addin.OnStartup(app);
			timer.Stop();
			Console.WriteLine("Revit " + version + ": OnStartup " + result);
			foreach (string tab in app.RibbonTabs)
				foreach (RibbonPanel panel in app.GetRibbonPanels(tab))
				{
					Console.WriteLine(tab + " / " + panel.Name);
					foreach (RibbonItem item in panel.GetItems())
						Console.WriteLine("  " + item.ItemText);
				}
			foreach (DockablePane pane in app.DockablePanes)
				Console.WriteLine("Pane: " + pane.Title);
			return result == Result.Succeeded ? 0 : 1;
		}
	}
}
