/*
 * On load, fills the activation form with the program and user codes, the machine and user names,
 * the computed instance code and both hint texts. It then switches the displayed activation
 * method.
 */
using System;

namespace BriviZa
{
	public partial class ActivationForm
	{
		/// <summary>
		/// Заполняет сведения, код экземпляра и подсказки; показывает вариант 1 (онлайн активация)
		/// </summary>
		private void ActivationForm_Load(object sender, EventArgs e)
		{
			lActivationInfo1.Text = "Код программы: " + progcode;
			lActivationInfo2.Text = "Код пользователя: " + usercode;
			lActivationInfo3.Text = "Компьютер: " + Environment.MachineName;
			lActivationInfo4.Text = "Пользователь: " + Environment.UserName;
			// Derived from both codes, so they must be set before the form loads.
			tbActivationCode.Text = LicenceModule.Licence.InstanceCode(progcode, usercode);
			lOnlineActivationHint.Text = "Требуется подключение к интернет";
			lManualActivationHint.Text = "Отправьте код экземпляра программы по электронной почте. Полученный в ответ ключ активации вставьте в поле ниже и нажмите «Активировать».";
			gbAutoActivation.Visible = false;
			// Reuses the method-switch button's handler instead of setting group visibility here.
			bChangeActivationMethod_Click(this, EventArgs.Empty);
		}
	}
}
