using System;
using System.Collections.Generic;
using System.IO;

using Autodesk.Revit.DB;

namespace Alviria.Revit.Debug
{
	/// <summary>
	/// Синглтон для ведения лога работы плагина в Revit.
	/// </summary>
	internal class Logger
	{
		/// <summary>
		/// Синглтон, перечитывает директорию только один раз.
		/// </summary>
		private Logger()
		{
			// Директория плагина.
			string pluginDir = Path.GetDirectoryName(typeof(Logger).Assembly.Location);
			
			// Имя директории с логом и имя файла.
			string logDir = "Log";
			string fileName = string.Format("{0}-log.txt", DateTime.Now.ToString("dd_MM_yy"));

			// Строка с путем к директории с логом.
			string dirPath = Path.Combine(pluginDir, logDir);

			// Если директории с логами не существует, создадим.
			if (!Directory.Exists(dirPath))
			{
				Directory.CreateDirectory(dirPath);
			}

			string outPath = Path.Combine(dirPath, fileName);
			this.outputPath_ = outPath;
			if (!File.Exists(outPath))
			{
				File.WriteAllText(this.outputPath_, String.Empty);
			}

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Заккрываю конструктор копирования.
		/// </summary>
		/// <param name="other"></param>
		private Logger(Logger other)
		{
			throw new InvalidOperationException("singleton cannot be copy-constructed");
		}

		/// <summary>
		/// Открытое статическое св-во, возвращает синглтон.
		/// </summary>
		public static Logger Instance
		{
			get
			{
				return instance_;
			}
		}

		/// <summary>
		/// Печать ошибок и отладочных сообщений.
		/// </summary>
		/// <param name="errorNum">Номер ошибки.</param>
		/// <param name="elementIds">Список элементов связанных с сообщением.</param>
		/// <param name="message">Текст сообщения.</param>
		public void Print(int errorNum, List<ElementId> elementIds, string message)
		{
			// вариант без элементов
			if (elementIds.Count == 0)
			{
				this.Print(errorNum, message);
			}
			else
			{
				string outputString = string.Format("L{0}(", errorNum);
				foreach (ElementId elementId in elementIds)
				{
					outputString += string.Format("{0};", elementId.IntegerValue);
				}

				// уберем последний символ ';'
				outputString = outputString.Substring(0, outputString.Length - 1);

				outputString += string.Format("); {0}", message);
				this.Print(outputString);
			}
		}

		/// <summary>
		/// Печать ошибок и отладочных сообщений.
		/// </summary>
		/// <param name="errorNum">Номер ошибки.</param>
		/// <param name="message">Текст сообщения.</param>
		public void Print(int errorNum, string message)
		{
			this.Print(string.Format("L{0}; {1}", errorNum, message));
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Печать ошибок и отладочных сообщений.
		/// </summary>
		/// <param name="strToAppend">Строка в файл лога.</param>
		public void Print(string strToAppend)
		{
			string[] lines = strToAppend.Split('\n');

			List<string> toFile = new List<string>();

			foreach (var line in lines)
			{
				toFile.Add(string.Format("[{0}]: {1}", DateTime.Now.ToString("HH:mm:ss"), line));
			}

			File.AppendAllLines(this.outputPath_, toFile);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Синглтон.
		/// </summary>
		private static readonly Logger instance_ = new Logger();

		/// <summary>
		/// Имя выходного файла.
		/// </summary>
		private string outputPath_ = string.Empty;
	}
}
