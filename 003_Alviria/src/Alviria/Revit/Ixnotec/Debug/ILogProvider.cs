using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.Ixnotec.Debug
{
	/// <summary>
	/// A log output (file or pane); the solvers print to every provider they hold.
	/// </summary>
	public abstract class ILogProvider
	{
		public abstract void Clear();
		public abstract void Print(int errorNum, List<ElementId> elementIds, string message);
		public abstract void Print(int errorNum, string message);
		public abstract void Print(string strToAppend);
	}
}
