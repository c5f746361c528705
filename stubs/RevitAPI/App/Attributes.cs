// Stand-in for the Revit API (not the host's code): command attributes.
using System;
namespace Autodesk.Revit.Attributes
{
	/// <summary>
	/// The two attributes only store the mode or option they are given.
	/// </summary>
	public enum TransactionMode { Automatic, Manual, ReadOnly }
	public enum RegenerationOption { Automatic, Manual }
	[AttributeUsage(AttributeTargets.Class)] public class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode m) { Mode = m; } public TransactionMode Mode { get; } }
	[AttributeUsage(AttributeTargets.Class)] public class RegenerationAttribute : Attribute { public RegenerationAttribute(RegenerationOption o) { Option = o; } public RegenerationOption Option { get; } }
}
