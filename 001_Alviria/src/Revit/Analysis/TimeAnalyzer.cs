/*
 * Measures the elapsed time of a whole run and of named steps with static stopwatches, then
 * formats and logs a report. Start must be called first: it creates the main stopwatch and clears
 * the step table. StartOperation and StopOperation time the named steps, and Stop halts the main
 * watch. Print writes ToString's report through Debug.Logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
	public class TimeAnalyzer
	{
		private TimeAnalyzer()
		{
		}

		public static void Start()
		{
			mainWatch_ = Stopwatch.StartNew();
			mainWatch_.Start();

			operations_.Clear();
		}

		/// <summary>
		/// A name already in the table is ignored, so its stopwatch is neither restarted nor reset,
		/// and reusing a name within one run keeps the first timing.
		/// </summary>
		public static void StartOperation(string operationName)
		{
			if (!operations_.ContainsKey(operationName))
			{
				Stopwatch operationWatch = Stopwatch.StartNew();
				operations_.Add(operationName, operationWatch);
			}
		}

		public static void StopOperation(string operationName)
		{
			if (operations_.ContainsKey(operationName))
			{
				if (operations_[operationName].IsRunning)
				{
					operations_[operationName].Stop();
				}
			}
		}

		public static void Stop()
		{
			mainWatch_.Stop();
		}

		public static new string ToString()
		{
			string retValue = string.Empty;

			TimeSpan mainOperationTimeSpan = TimeSpan.FromMilliseconds(mainWatch_.ElapsedMilliseconds);
			string formattedMainTimeSpan =
				mainOperationTimeSpan.ToString(@"hh\:mm\:ss");
			string formatStr = "{0}: {1}\n";
			retValue += string.Format(formatStr, "Затраченное время", formattedMainTimeSpan);

			foreach (KeyValuePair<string, Stopwatch> kvp in operations_)
			{
				TimeSpan timeSpan = TimeSpan.FromMilliseconds(kvp.Value.ElapsedMilliseconds);

				string formattedStr = "";
				double value = kvp.Value.ElapsedMilliseconds;
				double percentValue = value / mainWatch_.ElapsedMilliseconds * 100;

				// если итерации выполняются слишком быстро, то эта структура помогает рассчитать миллисекунды
				if (timeSpan.Hours == 0 && timeSpan.Minutes == 0 && timeSpan.Seconds == 0)
				{
					formattedStr = string.Format("00:00:00:{0}", kvp.Value.ElapsedMilliseconds);
				}
				else
				{
					formattedStr = timeSpan.ToString(@"hh\:mm\:ss");
				}
				retValue += string.Format("{0}: {1}({2:0.###}%)\n", kvp.Key, formattedStr, percentValue);
			}
			return retValue;
		}

		public static void Print()
		{
			Debug.Logger logger = Debug.Logger.Instance;
			string val = TimeAnalyzer.ToString();
			logger.Print(val);
		}

		private static Stopwatch mainWatch_ = null;
		private static Dictionary<string, Stopwatch> operations_ = new Dictionary<string, Stopwatch>();
	}
}
