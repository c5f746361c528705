/*
 * Tests the tolerance comparisons, significant-digit rounding and live-instance count of
 * GalvaVio.Double, and how the Localizer picks, parses and reports on dictionary files. Each
 * Localizer test writes a throwaway folder with Dir, calls Init on it, and runs InitDict through
 * ModalDialogs.Close, which returns the text of every modal message shown so the tests can assert
 * on the error codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalvaVio;
using Xunit;

namespace Alviria.Tests
{
	// Runs an action on the test thread while a WinForms timer closes every modal window it opens (MessageBox, dialogs) and records its text.
	internal static class ModalDialogs
	{
		/// <summary>
		/// The WinForms timer ticks through the message loop of whatever modal window the action
		/// opens, so it fires while the action is blocked in ShowDialog. The message text comes
		/// from the non-public msgbox_text field. Forms without that field record their type name
		/// instead.
		/// </summary>
		public static List<string> Close(Action action)
		{
			List<string> texts = new List<string>();
			using (Timer t = new Timer { Interval = 100 })
			{
				t.Tick += (s, e) =>
				{
					// ToList copies the open forms first, because closing a form changes
					// Application.OpenForms during the loop.
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					{
						FieldInfo msg = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						texts.Add(f.Text + ": " + (msg?.GetValue(f) ?? f.GetType().Name));
						f.Close();
					}
				};
				t.Start();
				// The action runs on this thread, and the timer is disposed once it returns, so no
				// later tick closes windows opened by another test.
				action();
			}
			return texts;
		}
	}

	[Collection("WinForms")]
	public class CybeZaTests
	{
		[Fact]
		public void Double_ComparesWithinToleranceAndReturnsSignificantDigits()
		{
			GalvaVio.Double a = new GalvaVio.Double(10.0, 0.5, 0.0, 3);
			Func<double, GalvaVio.Double> v = x => new GalvaVio.Double(x, 0, 0, 0);
			// The first constructor arguments are value 10 and absolute tolerance 0.5. For
			// example, 10.75 lies 0.75 away, beyond 0.5, so it compares greater and not equal.
			Assert.True(a.op_Equality(v(10.5)) && a.op_Equality(v(9.5)));      // at the tolerance
			Assert.True(a.op_Equality(v(10.25)) && !a.op_LessThan(v(10.25)));  // inside
			Assert.True(a.op_LessThan(v(10.75)) && !a.op_Equality(v(10.75)) && !a.op_GreaterThan(v(10.75)));
			Assert.True(a.op_GreaterThan(v(9.25)) && !a.op_LessThan(v(9.25)));
			GalvaVio.Double r = new GalvaVio.Double(100.0, 0, 0.01, 0);        // relative: 1% of the larger value
			// With a relative tolerance of 0.01, 101 allows 1.01 and differs by 1, so it is equal.
			// 102 allows 1.02 and differs by 2, so it is greater.
			Assert.True(r.op_Equality(v(101.0)) && r.op_LessThan(v(102.0)));
			// With both tolerances zero, only exact values are equal, so even 10.000001 compares
			// greater.
			Assert.True(v(10.0).op_Equality(v(10.0)) && v(10.0).op_LessThan(v(10.000001)));
			Assert.Equal(12.3, new GalvaVio.Double(12.3456, 0, 0, 3).Return());
			Assert.Equal(12.3456, v(12.3456).Return());
		}

		[Fact]
		public void Double_ExportPhyValCountsLiveValues()
		{
			// Pending collections and finalizers are run before the baseline is read, so they do
			// not change the count between the two reads.
			GC.Collect(); GC.WaitForPendingFinalizers();
			int before = GalvaVio.Double.ExportPhyVal();
			GalvaVio.Double a = new GalvaVio.Double(1, 0, 0, 0), b = new GalvaVio.Double(2, 0, 0, 0);
			Assert.Equal(before + 2, GalvaVio.Double.ExportPhyVal());
			// a and b stay reachable until after the second count.
			GC.KeepAlive(a); GC.KeepAlive(b);
		}

		/// <summary>
		/// The arguments alternate relative path and content, and subfolders are created as needed.
		/// Calling it with no files still creates the empty root.
		/// </summary>
		private static string Dir(params string[] files)
		{
			string dir = Path.Combine(Path.GetTempPath(), "cybeza-" + Guid.NewGuid().ToString("N"));
			for (int i = 0; i < files.Length; i += 2)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, files[i])));
				File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
			}
			Directory.CreateDirectory(dir);
			return dir;
		}

		private static List<string> InitDict(string appDir, string lang, bool ok)
		{
			Localizer.Init("Tests", appDir);
			// res starts true, so a test expecting false passes only if InitDict really returns
			// false.
			bool res = true;
			List<string> shown = ModalDialogs.Close(() => res = Localizer.InitDict(lang));
			Assert.Equal(ok, res);
			return shown;
		}

		[Fact]
		public void Localizer_FindsDictionaryInAppFolderThenInLang()
		{
			// In the second line, the value is split at its first '=' and trimmed, so B maps to
			// "two = 2". The '#' line is not treated as an entry.
			string dir = Dir("ru.text", "# test\nA=Альфа\nB = two = 2\n", "LANG/ru.text", "A=from LANG\n");
			Assert.Empty(InitDict(dir, "ru.text", true));
			Assert.Equal("Альфа", Localizer.LANG("A"));
			Assert.Equal("two = 2", Localizer.LANG("B"));
			// An unknown key comes back unchanged.
			Assert.Equal("NONE", Localizer.LANG("NONE"));
			File.Delete(Path.Combine(dir, "ru.text"));
			Assert.Empty(InitDict(Path.Combine(dir, "LANG"), "ru.text", true));
			Assert.Equal("from LANG", Localizer.LANG("A"));
		}

		[Fact]
		public void Localizer_FallsBackToDefaultWithEL201()
		{
			// The app-folder dictionary has no key=value line, so it is reported (EL205, EL201)
			// and the default lang.text in LANG is loaded.
			string dir = Dir("LANG/lang.text", "A=default\n", "ru.text", "only a bad line\n");
			List<string> shown = InitDict(dir, "ru.text", true);
			Assert.Contains(shown, s => s.Contains("EL205"));
			Assert.Contains(shown, s => s.Contains("EL201"));
			Assert.Equal("default", Localizer.LANG("A"));
		}

		[Fact]
		public void Localizer_ReportsEL202WithoutDefault()
		{
			// An empty folder has no dictionary and no default, so InitDict returns false with
			// EL202.
			Assert.Contains(InitDict(Dir(), "ru.text", false), s => s.Contains("EL202"));
			List<string> shown = InitDict(Dir("lang.text", "A=x\nbroken\n"), "ru.text", false);
			// The bad line of the default file is reported before the EL202 failure.
			Assert.True(shown.FindIndex(s => s.Contains("EL205")) < shown.FindIndex(s => s.Contains("EL202")));
		}
	}
}
