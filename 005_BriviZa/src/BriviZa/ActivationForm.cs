/*
 * Shows the activation dialog, which has an online activation panel, an offline activation panel
 * and a button that swaps which panel is visible and resizes the window to fit. Each activate
 * button passes user input to a Module1 routine and hands the integer result to OnAfterActivation.
 * On 0 it sets ActivationResult from 201 to 202 and closes the form; otherwise it shows an error
 * and leaves the form open. The proxy settings block is allocated in the constructor. The same
 * pointer is given to both the online activation call and the proxy settings dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriviZa
{
	/// <summary>
	/// Форма, отображаемая при старте программы, если программа не активирована
	/// </summary>
	public partial class ActivationForm : Form
	{
		/// <summary>
		/// Код программы
		/// </summary>
		public uint progcode;

		/// <summary>
		/// Код пользователя
		/// </summary>
		public uint usercode;

		/// <summary>
		/// Настройки прокси
		/// </summary>
		public unsafe HTTPProxySettings* ProxySettings;

		/// <summary>
		/// Результат активации
		/// </summary>
		public int ActivationResult = 201;

		/// <summary>
		/// На сколько пикселов увеличивается размер окна, когда показывается соостветствующая панель
		/// </summary>
		int PanelsSizeDelta = 27 + 51 + 51 + 40 + 44;

		#region "Компоненты"
		private System.Windows.Forms.Label lActivationInfo1;
		private System.Windows.Forms.Label lActivationInfo2;
		private System.Windows.Forms.Label lActivationInfo3;
		private System.Windows.Forms.Label lActivationInfo4;
		private System.Windows.Forms.GroupBox gbChangeActivationMethod;
		/// <summary>
		/// Кнопка, нажатие на которую выполняет переход к заранее показанной панели с другим вариантом активации
		/// </summary>
		private System.Windows.Forms.Button bChangeActivationMethod;
		private System.Windows.Forms.Label lSecondActivationInfo;
		private System.Windows.Forms.Label lHint;
		private System.Windows.Forms.GroupBox gbAutoActivation;
		private System.Windows.Forms.Label lOnlineActivationHint;
		private System.Windows.Forms.Button bActivateOnline;
		private System.Windows.Forms.GroupBox gbManualActivation;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lManualActivationHint;
		private System.Windows.Forms.Button bManualActivation;
		private System.Windows.Forms.TextBox tbActivationKey;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbActivationCode;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bCopyActivationCode;
		private System.Windows.Forms.Button bProxySettings;

		/// <summary>
		/// Контейнер с орнализованными объектами формы
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion

		/// <summary>
		/// Конструктор
		/// </summary>
		unsafe public ActivationForm() : base()
		{
			// Allocates 120 bytes of native memory for the proxy settings; if that returns null,
			// ProxySettings stays null instead of being constructed.
			HTTPProxySettings* settings = (HTTPProxySettings*)Module1.@new(120ul);
			try
			{
				ProxySettings = settings != null ? Module1.ConstructHTTPProxySettings(settings) : null;
			}
			catch
			{
				// If construction throws, the block is released with the same size and the
				// exception is rethrown to the caller, so the form never keeps a half-built
				// settings block.
				Module1.delete(settings, 120ul);
				throw;
			}

			InitializeComponent();
		}

		/// <summary>
		/// Освобождение контейнера с объектами формы
		/// </summary>
		private void DisposeComponents()
		{
			if (components != null)
				((IDisposable)components).Dispose();
		}

		/// <summary>
		/// Действия перед закрытием формы
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// Only an explicit dispose releases the component container; the base call in
				// finally still runs if that throws.
				if (disposing)
					this.DisposeComponents();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#region "Код, автоматически сгенерированный Windows Forms Designer"
		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivationForm));
			this.lHint = new System.Windows.Forms.Label();
			this.gbAutoActivation = new System.Windows.Forms.GroupBox();
			this.bProxySettings = new System.Windows.Forms.Button();
			this.lOnlineActivationHint = new System.Windows.Forms.Label();
			this.bActivateOnline = new System.Windows.Forms.Button();
			this.gbManualActivation = new System.Windows.Forms.GroupBox();
			this.bCopyActivationCode = new System.Windows.Forms.Button();
			this.tbActivationKey = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tbActivationCode = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lManualActivationHint = new System.Windows.Forms.Label();
			this.bManualActivation = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.lActivationInfo1 = new System.Windows.Forms.Label();
			this.lActivationInfo2 = new System.Windows.Forms.Label();
			this.lActivationInfo3 = new System.Windows.Forms.Label();
			this.lActivationInfo4 = new System.Windows.Forms.Label();
			this.gbChangeActivationMethod = new System.Windows.Forms.GroupBox();
			this.bChangeActivationMethod = new System.Windows.Forms.Button();
			this.lSecondActivationInfo = new System.Windows.Forms.Label();
			this.gbAutoActivation.SuspendLayout();
			this.gbManualActivation.SuspendLayout();
			this.gbChangeActivationMethod.SuspendLayout();
			this.SuspendLayout();

			this.lHint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lHint.AutoSize = true;
			this.lHint.Location = new System.Drawing.Point(32, 18);
			this.lHint.Name = "lHint";
			this.lHint.Size = new System.Drawing.Size(385, 13);
			this.lHint.TabIndex = 0;
			this.lHint.Text = "Перед первым использованием программы необходимо её активировать";
			this.lHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.gbAutoActivation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbAutoActivation.Controls.Add(this.bProxySettings);
			this.gbAutoActivation.Controls.Add(this.lOnlineActivationHint);
			this.gbAutoActivation.Controls.Add(this.bActivateOnline);
			this.gbAutoActivation.Location = new System.Drawing.Point(248, 61);
			this.gbAutoActivation.Name = "gbAutoActivation";
			this.gbAutoActivation.Size = new System.Drawing.Size(268, 75);
			this.gbAutoActivation.TabIndex = 2;
			this.gbAutoActivation.TabStop = false;
			this.gbAutoActivation.Text = "Вариант 1. Онлайн активация";

			this.bProxySettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.bProxySettings.Location = new System.Drawing.Point(129, 43);
			this.bProxySettings.Name = "bProxySettings";
			this.bProxySettings.Size = new System.Drawing.Size(122, 23);
			this.bProxySettings.TabIndex = 2;
			this.bProxySettings.Text = "Настройка прокси";
			this.bProxySettings.UseVisualStyleBackColor = true;
			this.bProxySettings.Click += new System.EventHandler(this.bProxySettings_Click);

			this.lOnlineActivationHint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lOnlineActivationHint.Location = new System.Drawing.Point(17, 19);
			this.lOnlineActivationHint.Name = "lOnlineActivationHint";
			this.lOnlineActivationHint.Size = new System.Drawing.Size(99, 32);
			this.lOnlineActivationHint.TabIndex = 1;
			this.lOnlineActivationHint.Text = "label1";

			this.bActivateOnline.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.bActivateOnline.Location = new System.Drawing.Point(129, 14);
			this.bActivateOnline.Name = "bActivateOnline";
			this.bActivateOnline.Size = new System.Drawing.Size(122, 23);
			this.bActivateOnline.TabIndex = 0;
			this.bActivateOnline.Text = "Активировать";
			this.bActivateOnline.UseVisualStyleBackColor = true;
			this.bActivateOnline.Click += new System.EventHandler(this.bActivateOnline_Click);

			this.gbManualActivation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbManualActivation.Controls.Add(this.bCopyActivationCode);
			this.gbManualActivation.Controls.Add(this.tbActivationKey);
			this.gbManualActivation.Controls.Add(this.label1);
			this.gbManualActivation.Controls.Add(this.tbActivationCode);
			this.gbManualActivation.Controls.Add(this.label2);
			this.gbManualActivation.Controls.Add(this.lManualActivationHint);
			this.gbManualActivation.Controls.Add(this.bManualActivation);
			this.gbManualActivation.Location = new System.Drawing.Point(15, 126);
			this.gbManualActivation.Name = "gbManualActivation";
			this.gbManualActivation.Size = new System.Drawing.Size(504, 361);
			this.gbManualActivation.TabIndex = 3;
			this.gbManualActivation.TabStop = false;
			this.gbManualActivation.Text = "Вариант 2. Офлайн активация";

			this.bCopyActivationCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.bCopyActivationCode.Location = new System.Drawing.Point(401, 110);
			this.bCopyActivationCode.Name = "bCopyActivationCode";
			this.bCopyActivationCode.Size = new System.Drawing.Size(86, 23);
			this.bCopyActivationCode.TabIndex = 6;
			this.bCopyActivationCode.Text = "Копировать";
			this.bCopyActivationCode.UseVisualStyleBackColor = true;
			this.bCopyActivationCode.Click += new System.EventHandler(this.bCopyActivationCode_Click);

			this.tbActivationKey.Location = new System.Drawing.Point(20, 231);
			this.tbActivationKey.Multiline = true;
			this.tbActivationKey.Name = "tbActivationKey";
			this.tbActivationKey.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbActivationKey.Size = new System.Drawing.Size(470, 95);
			this.tbActivationKey.TabIndex = 5;

			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(17, 215);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(332, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "Ключ активации лицензии для данного экземпляра программы";

			this.tbActivationCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tbActivationCode.BackColor = System.Drawing.SystemColors.Window;
			this.tbActivationCode.Location = new System.Drawing.Point(20, 139);
			this.tbActivationCode.Multiline = true;
			this.tbActivationCode.Name = "tbActivationCode";
			this.tbActivationCode.ReadOnly = true;
			this.tbActivationCode.Size = new System.Drawing.Size(467, 63);
			this.tbActivationCode.TabIndex = 3;

			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(17, 123);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(153, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Код экземпляра программы";

			this.lManualActivationHint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lManualActivationHint.Location = new System.Drawing.Point(17, 19);
			this.lManualActivationHint.Name = "lManualActivationHint";
			this.lManualActivationHint.Size = new System.Drawing.Size(470, 104);
			this.lManualActivationHint.TabIndex = 1;
			this.lManualActivationHint.Text = "label1";

			this.bManualActivation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.bManualActivation.Location = new System.Drawing.Point(365, 332);
			this.bManualActivation.Name = "bManualActivation";
			this.bManualActivation.Size = new System.Drawing.Size(122, 23);
			this.bManualActivation.TabIndex = 0;
			this.bManualActivation.Text = "Активировать";
			this.bManualActivation.UseVisualStyleBackColor = true;
			this.bManualActivation.Click += new System.EventHandler(this.bManualActivation_Click);

			this.bCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.bCancel.Location = new System.Drawing.Point(444, 570);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(75, 23);
			this.bCancel.TabIndex = 4;
			this.bCancel.Text = "Закрыть";
			this.bCancel.UseVisualStyleBackColor = true;
			this.bCancel.Click += new System.EventHandler(this.bCancel_Click);

			this.lActivationInfo1.AutoSize = true;
			this.lActivationInfo1.Location = new System.Drawing.Point(32, 40);
			this.lActivationInfo1.Name = "lActivationInfo1";
			this.lActivationInfo1.Size = new System.Drawing.Size(80, 13);
			this.lActivationInfo1.TabIndex = 6;
			this.lActivationInfo1.Text = "lActivationInfo1";

			this.lActivationInfo2.AutoSize = true;
			this.lActivationInfo2.Location = new System.Drawing.Point(32, 59);
			this.lActivationInfo2.Name = "lActivationInfo2";
			this.lActivationInfo2.Size = new System.Drawing.Size(80, 13);
			this.lActivationInfo2.TabIndex = 7;
			this.lActivationInfo2.Text = "lActivationInfo2";

			this.lActivationInfo3.AutoSize = true;
			this.lActivationInfo3.Location = new System.Drawing.Point(32, 78);
			this.lActivationInfo3.Name = "lActivationInfo3";
			this.lActivationInfo3.Size = new System.Drawing.Size(80, 13);
			this.lActivationInfo3.TabIndex = 8;
			this.lActivationInfo3.Text = "lActivationInfo3";

			this.lActivationInfo4.AutoSize = true;
			this.lActivationInfo4.Location = new System.Drawing.Point(32, 97);
			this.lActivationInfo4.Name = "lActivationInfo4";
			this.lActivationInfo4.Size = new System.Drawing.Size(80, 13);
			this.lActivationInfo4.TabIndex = 8;
			this.lActivationInfo4.Text = "lActivationInfo4";

			this.gbChangeActivationMethod.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.gbChangeActivationMethod.Controls.Add(this.lSecondActivationInfo);
			this.gbChangeActivationMethod.Controls.Add(this.bChangeActivationMethod);
			this.gbChangeActivationMethod.Location = new System.Drawing.Point(16, 493);
			this.gbChangeActivationMethod.Name = "gbChangeActivationMethod";
			this.gbChangeActivationMethod.Size = new System.Drawing.Size(503, 62);
			this.gbChangeActivationMethod.TabIndex = 9;
			this.gbChangeActivationMethod.TabStop = false;
			this.gbChangeActivationMethod.Text = "gbChangeActivationMethod";

			this.bChangeActivationMethod.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.bChangeActivationMethod.Location = new System.Drawing.Point(364, 24);
			this.bChangeActivationMethod.Name = "bChangeActivationMethod";
			this.bChangeActivationMethod.Size = new System.Drawing.Size(122, 23);
			this.bChangeActivationMethod.TabIndex = 6;
			this.bChangeActivationMethod.Text = "Активировать";
			this.bChangeActivationMethod.UseVisualStyleBackColor = true;
			this.bChangeActivationMethod.Click += new System.EventHandler(this.bChangeActivationMethod_Click);

			this.lSecondActivationInfo.AutoSize = true;
			this.lSecondActivationInfo.Location = new System.Drawing.Point(16, 29);
			this.lSecondActivationInfo.Name = "lSecondActivationInfo";
			this.lSecondActivationInfo.Size = new System.Drawing.Size(111, 13);
			this.lSecondActivationInfo.TabIndex = 7;
			this.lSecondActivationInfo.Text = "lSecondActivationInfo";

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(528, 605);
			this.Controls.Add(this.gbChangeActivationMethod);
			this.Controls.Add(this.lActivationInfo4);
			this.Controls.Add(this.lActivationInfo3);
			this.Controls.Add(this.lActivationInfo2);
			this.Controls.Add(this.lActivationInfo1);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.gbManualActivation);
			this.Controls.Add(this.gbAutoActivation);
			this.Controls.Add(this.lHint);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ActivationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Активация";
			this.Load += new System.EventHandler(this.ActivationForm_Load);
			this.gbAutoActivation.ResumeLayout(false);
			this.gbManualActivation.ResumeLayout(false);
			this.gbManualActivation.PerformLayout();
			this.gbChangeActivationMethod.ResumeLayout(false);
			this.gbChangeActivationMethod.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Обработка результатов активации, выполняется после попытки активации
		/// </summary>
		/// <param name="act_result">Int. Полученный код активации</param>
		private void OnAfterActivation(int act_result)
		{
			// Result 0 means success: ActivationResult changes from its default 201 to 202 and the
			// form closes without any message.
			if (act_result == 0)
			{
				ActivationResult = 202;
				Close();
				return;
			}

			string s;
			// Codes 1 to 3 get specific messages, and any other nonzero value, including
			// negatives, gets the generic one. The form stays open, so the user can retry or
			// switch method.
			switch (act_result)
			{
				case 1: s = "Ошибка записи в файл"; break;
				case 2: s = "Невозможно подключиться к серверу\nПроверьте подключение к интернет и разрешите доступ программе в брэндмауэре"; break;
				case 3: s = "Неверный ключ активации"; break;
				default: s = "Неизвестная ошибка активации"; break;
			}
			System.Windows.Forms.MessageBox.Show(s, "Не удалось выполнить активацию.");
		}

		/// <summary>
		/// Обработка нажатия на кнопку "Активировать" для опции "Онлайн активация"
		/// </summary>
		unsafe private void bActivateOnline_Click(object sender, System.EventArgs e)
		{
			// Sends the read-only instance code together with the shared proxy settings pointer,
			// so values set through the proxy dialog apply to this call.
			OnAfterActivation(Module1.AutoActivation(tbActivationCode.Text, ProxySettings));
		}

		/// <summary>
		/// Обработка нажатия на кнопку "Активировать" для опции "Офлайн активация"
		/// </summary>
		private void bManualActivation_Click(object sender, System.EventArgs e)
		{
			OnAfterActivation(Module1.ManualActivation(tbActivationKey.Text));
		}

		/// <summary>
		/// Обработка нажатия на кнопку "Закрыть"
		/// </summary>
		private void bCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Копирует код экземпляра программы в буфер обмена
		/// </summary>
		private void bCopyActivationCode_Click(object sender, System.EventArgs e)
		{
			// Selecting all text first makes Copy put the whole instance code on the clipboard,
			// not just whatever the user had selected.
			tbActivationCode.SelectAll();
			tbActivationCode.Copy();
		}

		/// <summary>
		/// Обработка нажатия на кнопку настройки прокси
		/// </summary>
		unsafe private void bProxySettings_Click(object sender, System.EventArgs e)
		{
			fProxySettings f = new fProxySettings();

			f.Icon = this.Icon;
			f.ShowInTaskbar = false;
			// The dialog receives the same pointer the form holds, so anything it writes through
			// it is what later online activation calls use.
			f.ProxySettings = ProxySettings;

			f.ShowDialog();
		}

		/// <summary>
		/// Обработка нажатия на кнопки "Сменить вариант активации"
		/// </summary>
		private void bChangeActivationMethod_Click(object sender, System.EventArgs e)
		{
			// Toggles on the online panel's visibility. The new height is the shown panel's height
			// plus PanelsSizeDelta (213): switching to offline gives 361 + 213 = 574, and back to
			// online gives 75 + 213 = 288. The switch group's caption and label then describe the
			// now hidden method, which is the one the button leads to.
			if (gbAutoActivation.Visible)
			{
				gbAutoActivation.Visible = false;
				gbManualActivation.Visible = true;
				Size = new Size(Size.Width, gbManualActivation.Size.Height + this.PanelsSizeDelta); ;
				gbChangeActivationMethod.Text = "Вариант 1. Онлайн активация";
				lSecondActivationInfo.Text = "Автоматическая активация через интернет";
			}
			else
			{
				gbAutoActivation.Visible = true;
				gbManualActivation.Visible = false;
				Size = new Size(Size.Width, gbAutoActivation.Size.Height + this.PanelsSizeDelta);
				gbChangeActivationMethod.Text = "Вариант 2. Офлайн активация";
				lSecondActivationInfo.Text = "Активация по электронной почте";
			}
		}
	}
}
