/*
 * Returns the input path if no file exists there, otherwise the first free name with "(n)" before
 * the extension: with report.txt and report(1).txt present, it yields report(2).txt.
 */
using System.IO;

namespace Alviria.Utils;

internal class StringUtils
{
	public static string GetUniqueFilename(string inputFilename)
	{
		int num = 1;
		string result = inputFilename;
		if (File.Exists(inputFilename))
		{
			do
			{
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(inputFilename);
				var obj = num;
				string extension = Path.GetExtension(inputFilename);
				string fileName = $"{fileNameWithoutExtension}({obj}){extension}";
				result = Path.Combine(Path.GetDirectoryName(inputFilename), fileName);
				num++;
			}
			while (File.Exists(result));
		}
		return result;
	}
}
