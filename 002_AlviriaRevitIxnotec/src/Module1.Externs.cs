using System.Runtime.CompilerServices;

// Native glue of 002 (msclr's CharContextNode frees through it): no library or entry is named, as in 001's glue.
internal partial class Module1
{
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void der(void* param0);
}
