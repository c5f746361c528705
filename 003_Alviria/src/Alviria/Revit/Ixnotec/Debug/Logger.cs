/*
 * Appends timestamped lines to a log file through one shared Logger instance. The Print overloads
 * that take an error number build a single text and hand it to the plain Print. That Print stamps
 * each line of the text with the current time.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;

namespace Alviria.Revit.Ixnotec.Debug
{
	partial class Logger : ILogProvider
	{
		private string outputPath_ = string.Empty;

		private Logger(Logger other)
		{
			throw new System.InvalidOperationException("singleton cannot be copy-constructed");
		}

		private Logger()
		{
			string dir = MainCfg.Instance.LogFolder ?? Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "Log");
			Directory.CreateDirectory(dir);
			outputPath_ = Path.Combine(dir, string.Format("{0}-log.txt", DateTime.Now.ToString("dd_MM_yy")));
			Clear();
		}

		public string Filepath
		{
			get => outputPath_;
		}

		public static Logger Instance => instance_;
		private static readonly Logger instance_ = new Logger();

		/// <summary>
		/// Creates an empty file only when none exists yet; an existing log keeps its contents.
		/// </summary>
		public override void Clear()
		{
			if (!File.Exists(outputPath_))
			{
				File.WriteAllText(outputPath_, string.Empty);
			}
			GC.KeepAlive(this);
		}

		public override void Print(
				int errorNum,
				List<ElementId> elementIds,
				string message)
			{
			if (elementIds.Count == 0)
			{
				Print(errorNum, message);
				return;
			}
			// With error 3 and ids 10 and 20 this builds "L3(10;20;". It then drops the last
			// semicolon and appends the message, giving "L3(10;20); message".
			string retVal = string.Format("L{0}(", errorNum);
			string strFmt;
			foreach (ElementId i in elementIds)
			{
				strFmt = "{0};";
				retVal += string.Format(strFmt, i.IntegerValue);
			}
			retVal = retVal.Substring(0, retVal.Length - 1);
			retVal += string.Format("); {0}", message);
			Print(retVal);
		}

		public override void Print(int errorNum, string message)
		{
			Print(string.Format("L{0}; {1}", errorNum, message));
			GC.KeepAlive(this);
		}

		public override void Print(string strToAppend )
		{
			List<string> lines = new List<string>();
			// Each newline-separated part becomes its own line, so "a\nb" gives two lines, each
			// with its own time stamp.
			string[] toAppend = strToAppend.Split(new char[] { '\n' });
			int index = 0;
			if (0 < toAppend.Length)
			{
				do
				{
					string curr;
					string currDateTime;
					string strFmt;
					curr = toAppend[ index ];
					currDateTime = DateTime.Now.ToString( "yyyy.MM.dd HH.mm.ss" );
					strFmt = "{0} {1}";
					lines.Add( string.Format( strFmt, currDateTime, curr ));
					index = index + 1;
				}
				while ( index < toAppend.Length );
			}
			File.AppendAllLines(outputPath_, lines);
			GC.KeepAlive(this);
		}
	}
}
