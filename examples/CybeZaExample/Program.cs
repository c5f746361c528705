/*
 * Initializes the localizer with the executable's folder, loads an English dictionary and prints
 * its result, then prints a localized text. It then builds GalvaVio.Double values with value, two
 * tolerances and significant digits, and prints their comparisons, a rounded value and how many
 * values are currently held.
 */
using System;
using System.IO;
using GalvaVio;

namespace CybeZaExample
{
	internal static class Program
	{
		private static void Main()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			Localizer.Init("CybeZaExample", dir);
			Console.WriteLine("InitDict(en.text): " + Localizer.InitDict("en.text"));
			Console.WriteLine(Localizer.LANG("CYBEZA_EX_003"));

			GalvaVio.Double a = new GalvaVio.Double(2.50, 0.05, 0.01, 3);
			GalvaVio.Double b = new GalvaVio.Double(2.53, 0.0, 0.0, 3);
			GalvaVio.Double c = new GalvaVio.Double(2.70, 0.0, 0.0, 3);
			Console.WriteLine("2.50 (+-0.05) == 2.53: " + a.op_Equality(b) + " -> " + Localizer.LANG(a.op_Equality(b) ? "CYBEZA_EX_001" : "CYBEZA_EX_002"));
			Console.WriteLine("2.50 (+-0.05) <  2.70: " + a.op_LessThan(c) + ", > : " + a.op_GreaterThan(c));
			Console.WriteLine("2.7049 with 2 significant digits: " + new GalvaVio.Double(2.7049, 0, 0, 2).Return());
			// Printed after the comparisons, so it reflects the values still alive at this point.
			Console.WriteLine("Values held: " + GalvaVio.Double.ExportPhyVal());
		}
	}
}
