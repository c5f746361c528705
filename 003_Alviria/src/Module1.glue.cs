using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

// The members of the left-out Module1.cs (blank native names) that compiled code still uses.
internal partial class Module1
{
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);
}
