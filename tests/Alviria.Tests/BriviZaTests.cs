/*
 * Tests the activation form and the proxy settings dialog. The first test shows an ActivationForm,
 * reads its generated code, switches between the automatic and manual activation groups, and
 * closes the message boxes its buttons raise. The second test hands the form's unmanaged proxy
 * settings to an fProxySettings dialog by pointer, then reads back what the dialog wrote.
 */
using System.Windows.Forms;
using BriviZa;
using Xunit;

namespace Alviria.Tests
{
	[Collection("WinForms")]
	public class BriviZaTests
	{
		/// <summary>
		/// Find searches nested controls; indexing [0] throws when no control has that name.
		/// </summary>
		private static T Get<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

		[Fact]
		public void ActivationForm_LoadsSwitchesVariantsAndIsRefused()
		{
			using (ActivationForm f = new ActivationForm { progcode = 7, usercode = 42 })
			{
				f.Show();
				Application.DoEvents();
				Assert.Contains("42", Get<Label>(f, "lActivationInfo2").Text);
				// Four groups of eight uppercase hex digits joined by hyphens.
				Assert.Matches("^([0-9A-F]{8}-){3}[0-9A-F]{8}$", Get<TextBox>(f, "tbActivationCode").Text);
				Assert.True(Get<GroupBox>(f, "gbAutoActivation").Visible);
				Assert.False(Get<GroupBox>(f, "gbManualActivation").Visible);

				Get<Button>(f, "bChangeActivationMethod").PerformClick();
				Assert.False(Get<GroupBox>(f, "gbAutoActivation").Visible);
				Assert.True(Get<GroupBox>(f, "gbManualActivation").Visible);
				Get<TextBox>(f, "tbActivationKey").Text = "ANY-KEY";
				Assert.Contains(ModalDialogs.Close(() => Get<Button>(f, "bManualActivation").PerformClick()), s => s.Contains("Неверный ключ"));

				Get<Button>(f, "bChangeActivationMethod").PerformClick();
				Assert.True(Get<GroupBox>(f, "gbAutoActivation").Visible);
				Assert.Contains(ModalDialogs.Close(() => Get<Button>(f, "bActivateOnline").PerformClick()), s => s.Contains("Невозможно подключиться"));
				// A failed online attempt leaves code 201 and keeps the form open.
				Assert.Equal(201, f.ActivationResult);
				Assert.True(f.Visible);
			}
		}

		[Fact]
		public unsafe void ProxySettingsDialog_EditsTheFormsProxySettings()
		{
			using (ActivationForm f = new ActivationForm())
			{
				// The dialog writes through this pointer, so the host set beforehand must survive
				// its edit.
				HTTPProxySettings* p = f.ProxySettings;
				HTTPProxySettings.Set(p->Host, HTTPProxySettings.HostLen, "127.0.0.1");
				using (fProxySettings d = new fProxySettings { ProxySettings = p })
				{
					d.Shown += (s, e) => { Get<CheckBox>(d, "cbUseProxy").Checked = true; Get<NumericUpDown>(d, "nudPort").Value = 3128; Get<Button>(d, "bOK").PerformClick(); };
					DialogResult r = DialogResult.None;
					ModalDialogs.Close(() => r = d.ShowDialog());
					Assert.Equal(DialogResult.OK, r);
				}
				Assert.Equal(1, p->UseProxy);
				Assert.Equal(3128, p->Port);
				Assert.Equal("127.0.0.1", HTTPProxySettings.Get(p->Host, HTTPProxySettings.HostLen));
			}
		}
	}
}
