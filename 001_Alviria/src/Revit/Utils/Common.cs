/*
 * Helpers for exact base-type checks and for finding the folder of the loaded assembly.
 */
using System;
using System.IO;

namespace Alviria.Revit.Utils;

public class Common
{
	public static bool IsInstance(object obj, Type type)
	{
		if (obj != null && type != null)
		{
			Type type2 = obj.GetType();
			if (type2 != null && type2 != typeof(object))
			{
				// Walks base types up from the runtime type, so interfaces and object itself never
				// match.
				while (type2 != type)
				{
					type2 = type2.BaseType;
					if (type2 == typeof(object))
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	public static string GetAssemblyFolder()
	{
		return Path.GetDirectoryName(typeof(Common).Assembly.Location);
	}
}
