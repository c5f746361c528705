using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Alviria.Tests
{
	// Runs an action while a WinForms timer answers the modal windows it opens: a folder picker gets `folder` (or is cancelled when null),
	// any other window (MessageBox ...) is closed and its text recorded.
	internal static class Dialogs
	{
		public static List<string> Run(Action action, string folder = null)
		{
			List<string> texts = new List<string>();
			using (Timer t = new Timer { Interval = 100 })
			{
				t.Tick += (s, e) =>
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					{
						if (f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) is FolderBrowserDialog picker)
						{
							texts.Add("folder: " + folder);
							if (folder != null) picker.SelectedPath = folder;
							f.DialogResult = folder != null ? DialogResult.OK : DialogResult.Cancel;
							continue;
						}
						FieldInfo msg = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						texts.Add(f.Text + ": " + (msg?.GetValue(f) ?? f.GetType().Name));
						f.Close();
					}
				};
				t.Start();
				action();
			}
			return texts;
		}
	}
}
