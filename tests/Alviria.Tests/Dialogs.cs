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
		// Runs an action while a timer answers the topmost modal window: a form of type T is driven once by `drive` (then cancelled if still open),
		// a file dialog gets `file` (cancelled when null), a folder picker is cancelled, any other window is closed and its text recorded.
		public static List<string> Drive<T>(Action action, Func<T, DialogResult> drive, string file = null) where T : Form
		{
			List<string> texts = new List<string>();
			HashSet<Form> driven = new HashSet<Form>();
			using (Timer t = new Timer { Interval = 100 })
			{
				t.Tick += (s, e) =>
				{
					Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Modal);
					if (f == null) return;
					object owner = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
					if (owner is FileDialog fd)
					{
						texts.Add("file: " + file);
						BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
						if (file == null) f.DialogResult = DialogResult.Cancel;
						else // Mono's file dialog takes a name only through its own box and button
						{
							((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(fd)).Text = file;
							((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(fd)).PerformClick();
						}
					}
					else if (owner is CommonDialog) f.DialogResult = DialogResult.Cancel;
					else if (f is T form) form.DialogResult = driven.Add(f) ? drive(form) : DialogResult.Cancel;
					else
					{
						texts.Add(f.Text + ": " + (f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) ?? f.GetType().Name));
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
