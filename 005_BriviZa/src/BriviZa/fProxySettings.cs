/*
 * A modal dialog edits proxy settings held in native memory through a pointer. On load, the struct
 * fields are copied into the controls, and the check box enables or disables the edit fields. OK
 * writes the fields back, while Cancel leaves the struct as it was. ProxySettings must be assigned
 * before the form is shown. With a null pointer the controls keep their defaults, and OK only
 * closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace BriviZa
{
	/// <summary>
	/// Настройка прокси-сервера для онлайн активации
	/// </summary>
	public class fProxySettings : Form
	{
		/// <summary>
		/// Редактируемые настройки прокси
		/// </summary>
		public unsafe HTTPProxySettings* ProxySettings;

		private CheckBox cbUseProxy = new CheckBox { Name = "cbUseProxy" };
		private TextBox tbHost = new TextBox { Name = "tbHost" };
		private NumericUpDown nudPort = new NumericUpDown { Name = "nudPort" };
		private TextBox tbUser = new TextBox { Name = "tbUser" };
		private TextBox tbPassword = new TextBox { Name = "tbPassword" };
		private Button bOK = new Button { Name = "bOK" };
		private Button bCancel = new Button { Name = "bCancel" };

		public fProxySettings()
		{
			cbUseProxy.Text = "Использовать прокси-сервер";
			cbUseProxy.SetBounds(12, 12, 260, 20);
			cbUseProxy.CheckedChanged += cbUseProxy_CheckedChanged;
			// Minimum stays at its default of 0, so the control accepts only 0..65535.
			nudPort.Maximum = 65535;
			tbPassword.PasswordChar = '*';
			Control[] edits = { tbHost, nudPort, tbUser, tbPassword };
			string[] names = { "Адрес", "Порт", "Пользователь", "Пароль" };
			// Rows are 28 pixels apart: labels at y = 45, 73, 101, 129 and edits at 42, 70, 98,
			// 126, three pixels higher so they line up.
			for (int i = 0; i < edits.Length; i++)
			{
				Label l = new Label { Text = names[i], AutoSize = true };
				l.SetBounds(12, 45 + i * 28, 90, 20);
				edits[i].SetBounds(110, 42 + i * 28, 170, 20);
				Controls.Add(l);
				Controls.Add(edits[i]);
			}
			bOK.Text = "OK";
			bOK.SetBounds(124, 160, 75, 23);
			bOK.Click += bOK_Click;
			bCancel.Text = "Отмена";
			bCancel.SetBounds(205, 160, 75, 23);
			// Cancel closes through its DialogResult without running bOK_Click, so nothing is
			// written back.
			bCancel.DialogResult = DialogResult.Cancel;
			Controls.Add(cbUseProxy);
			Controls.Add(bOK);
			Controls.Add(bCancel);
			AcceptButton = bOK;
			CancelButton = bCancel;
			ClientSize = new System.Drawing.Size(292, 195);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Настройка прокси";
			// The handler runs when the form is shown, not here, which is why the pointer may be
			// set after construction.
			Load += fProxySettings_Load;
		}

		unsafe private void fProxySettings_Load(object sender, EventArgs e)
		{
			HTTPProxySettings* p = ProxySettings;
			if (p == null)
				return;
			tbHost.Text = HTTPProxySettings.Get(p->Host, HTTPProxySettings.HostLen);
			// The stored int is clamped first because assigning a NumericUpDown value outside its
			// range throws; for example, -1 becomes 0.
			nudPort.Value = Math.Max(0, Math.Min(65535, p->Port));
			tbUser.Text = HTTPProxySettings.Get(p->User, HTTPProxySettings.UserLen);
			tbPassword.Text = HTTPProxySettings.Get(p->Password, HTTPProxySettings.PasswordLen);
			cbUseProxy.Checked = p->UseProxy != 0;
			// Setting Checked to its current value raises no CheckedChanged, so the explicit call
			// keeps the fields disabled when the flag is 0.
			cbUseProxy_CheckedChanged(this, EventArgs.Empty);
		}

		private void cbUseProxy_CheckedChanged(object sender, EventArgs e)
		{
			tbHost.Enabled = nudPort.Enabled = tbUser.Enabled = tbPassword.Enabled = cbUseProxy.Checked;
		}

		/// <summary>
		/// Записывает введённые значения в настройки прокси
		/// </summary>
		unsafe private void bOK_Click(object sender, EventArgs e)
		{
			HTTPProxySettings* p = ProxySettings;
			if (p != null)
			{
				p->UseProxy = cbUseProxy.Checked ? 1 : 0;
				p->Port = (int)nudPort.Value;
				// Only the host is trimmed; user and password are stored as typed, truncated to
				// their field sizes.
				HTTPProxySettings.Set(p->Host, HTTPProxySettings.HostLen, tbHost.Text.Trim());
				HTTPProxySettings.Set(p->User, HTTPProxySettings.UserLen, tbUser.Text);
				HTTPProxySettings.Set(p->Password, HTTPProxySettings.PasswordLen, tbPassword.Text);
			}
			// Assigning DialogResult closes the modal form, even when no struct was updated.
			DialogResult = DialogResult.OK;
		}
	}
}
