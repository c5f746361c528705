/*
 * Runs the activation form with fixed program and user codes, then prints its ActivationResult
 * once the form closes.
 */
using System;
using System.Windows.Forms;
using BriviZa;

namespace BriviZaExample
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			ActivationForm form = new ActivationForm { progcode = 23, usercode = 1001 };
			Application.Run(form);
			Console.WriteLine("ActivationResult: " + form.ActivationResult);
		}
	}
}
