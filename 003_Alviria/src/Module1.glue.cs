/*
 * Declares the native-facing members of Module1: three static fields pinned at fixed addresses, a
 * P/Invoke binding to the Windows EncodePointer export, and a set of InternalCall externs that
 * have no managed body and are bound by the runtime. None of the fields has an initializer, so the
 * two pointers start as null and the size as 0 until something assigns them.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

// The members of the left-out Module1.cs (blank native names) that compiled code still uses.
internal partial class Module1
{
	/// <summary>
	/// The field keeps one address for the life of the app domain, so a native pointer taken to it
	/// stays valid.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Unsigned 64-bit count that sits beside the begin and end pointers; it is not changed
	/// anywhere in this class.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Points at a slot of parameterless void function pointers, paired with __onexitend_app_domain
	/// declared above.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Binds the KERNEL32 EncodePointer export, which returns an encoded form of the pointer it is
	/// given. The reliability contract declares that the call does not corrupt state and succeeds,
	/// so it can be used in constrained execution regions.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// The parameters are raw pointers, so the caller keeps every pointed-to object alive and in
	/// place for the whole call.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern int mgw(std.CallbackFn* param0, std.CallbackFn* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void* memmove(void* param0, void* param1, ulong param2);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern ushort fputwc([MarshalAs(UnmanagedType.U2)] char param0, _iobuf* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern ushort ungetwc(ushort param0, _iobuf* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern ushort fgetwc(_iobuf* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void mkd(std.NativeRecord16_22* param0, std.NodeAllocator* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void lqt();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void* lqg(ulong param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void* mjq(std.NodeAllocator* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void lky(std.CallbackFn* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void lko(std.CallbackFn* param0, std.CallbackFn* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void ljh(std.CallbackFn* param0, std.CallbackFn* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void mtu(std.NativeRecord16_17* param0, std.VectorNodeAllocator* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void mtw(std.NativeRecord16_21* param0, std.DequeNodeAllocator* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void msa(std.SizeHolder* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void msc(std.VectorTraits* param0);
	/// <summary>
	/// Overload resolution uses the argument type: a VectorTraits* selects the overload above,
	/// while an integer such as msc(0) converts to ulong and selects this one.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void msc(ulong param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void mvp();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void mvq(std.VectorTraits* param0, ulong param1);
	/// <summary>
	/// PreserveSig keeps this native signature exactly as declared, with no HRESULT-to-exception
	/// translation.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] internal static unsafe extern void FreeBuffer(void* param0);
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] internal static unsafe extern void* AllocateBuffer(ulong param0);
}
