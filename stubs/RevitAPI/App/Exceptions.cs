// Stand-in for the Revit API (not the host's code): the host's exception types.
namespace Autodesk.Revit.Exceptions
{
	public class ArgumentException : System.ArgumentException { public ArgumentException(string m = null) : base(m) { } }
	public class InvalidOperationException : System.InvalidOperationException { public InvalidOperationException(string m = null) : base(m) { } }
	public class OperationCanceledException : System.OperationCanceledException { public OperationCanceledException(string m = null) : base(m) { } }
}
