/*
 * Declares the fixed-address static state and the native entry points of the partial class
 * Module1. No method here has a managed body, so every call goes straight into unmanaged code with
 * raw pointers, plain values or explicitly sized bools and chars. The calls reach BimML models and
 * the schedules hung off a Root, geometry primitive editing, JSON5 configuration and scale or
 * palette parameters, and the vu3d and vpdf output calls. They also reach solver server requests,
 * C++ stream, locale and exception support, and C runtime file I/O. Callers own every lifetime:
 * managed memory whose address is passed must stay pinned for the whole call, and native objects
 * must outlive every pointer given to or taken from these functions.
 */
using Alviria.BimML;
using Alviria.BimML.Geometry;
using Alviria.BimML.Models;
using Alviria.BimML.Objects;
using Alviria.BimML.Objects.Entities;
using Alviria.BimML.Objects.Geometry;
using Alviria.BimML.Scheldues;
using Alviria.BimML.Scheldues.Entities;
using std;
using std.filesystem;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// FixedAddressValueType keeps the static at one address for its whole lifetime, so a pointer
	/// to it stays valid across garbage collections. Every static declared here carries the
	/// attribute, so any of them can be handed to native code by address.
	/// </summary>
	[FixedAddressValueType]
	internal static int pendingExitCount;

	/// <summary>
	/// beginProgress, endProgress, startProgress and stopProgress are four separate slots of the
	/// same type, so a write to one is never seen through another.
	/// </summary>
	[FixedAddressValueType]
	internal static f.Progress beginProgress;

	[FixedAddressValueType]
	internal static f.Progress endProgress;

	/// <summary>
	/// A plain int; if several threads change it, the updates have to go through
	/// System.Threading.Interlocked or a lock to keep the count exact.
	/// </summary>
	[FixedAddressValueType]
	internal static int activeCallbacks;

	/// <summary>
	/// Like any static bool it reads false until something assigns it, so code that checks it
	/// before setup sees the uninitialized state.
	/// </summary>
	[FixedAddressValueType]
	internal static bool isInitialized;

	[FixedAddressValueType]
	internal static f.Progress startProgress;

	[FixedAddressValueType]
	internal static f.Progress stopProgress;

	/// <summary>
	/// Pointer to a table of parameterless, void-returning function pointers. It has the same type
	/// as __onexitbegin_app_domain, so the two can bracket one table, with entries from begin up
	/// to, but not including, end.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Untyped pointer: nothing here fixes the element type or layout behind it, so any code
	/// reading through it must cast to the layout that was actually stored.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe void* exitListPointer;

	/// <summary>
	/// A signed int count kept apart from the pointer it relates to; a negative value must not be
	/// used to size or index memory.
	/// </summary>
	[FixedAddressValueType]
	internal static int exitListCount;

	/// <summary>
	/// Unsigned 64-bit, the width of native size_t in a 64-bit process. Mixing it with the int
	/// exitListCount needs an explicit cast, and subtracting past zero wraps to a huge value
	/// instead of going negative.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Same function-pointer-table type as __onexitend_app_domain; stepping from this pointer
	/// toward that one visits each entry once.
	/// </summary>
	[FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Reverses EncodePointer inside the same process, so DecodePointer(EncodePointer(p)) returns
	/// p. A value encoded in another process does not decode to the original. The
	/// ReliabilityContract promises success without corrupting state, which lets the call run
	/// inside constrained execution regions.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Turns a pointer into a process-specific encoded value that cannot be called or dereferenced
	/// until DecodePointer restores it. An encoded null is not guaranteed to be null, so compare
	/// decoded values against null.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// SetLastError makes the runtime save the thread's last error right after the call, so
	/// Marshal.GetLastWin32Error still sees it after later calls. The U1 return reads a one-byte
	/// native bool; default bool marshaling reads four bytes, some of which the native side never
	/// set.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool WriteRoot(Writer* param0, Root* param1, CallbackFn* param2);

	/// <summary>
	/// The path goes in as a pointer to a native FilePath object, so that object must already be
	/// built; a managed string cannot be passed here. Cdecl means the caller removes the arguments
	/// after the call; on x64 there is one convention and the setting changes nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool WriteModelToFile(Writer* param0, Model* param1, FilePath* param2);

	/// <summary>
	/// SerializeOptions is copied into the call by value, so its managed layout must match the
	/// native struct field for field. The Writer* result has the same type as the first argument.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Writer* BeginWrite(Writer* param0, Root* param1, SerializeOptions param2);

	/// <summary>
	/// The CallbackFn pointer must stay valid until the call returns; if it points into managed
	/// memory, that memory has to be pinned for the whole call or the collector may move it under
	/// the native walk.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool ForEachModelObject(Model_WithObjects* param0, CallbackFn* param1);

	/// <summary>
	/// Returns nothing, unlike ForEachModelObject, so this walk gives the caller no success flag.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void VisitModel(Model* param0, CallbackFn* param1);

	/// <summary>
	/// Root is the hub: the model factory and every schedule getter (units, default units, pens,
	/// levels, grid lists, grid axes, grids, brushes) take only a Root*, so one Root pointer
	/// reaches all of them.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ModelFactory* GetModelFactory(Root* param0);

	/// <summary>
	/// GetDefaultUnitsSchedule takes the same Root* and returns the same pointer type, so
	/// SetUnitScale, SetUnitsVisible and ForEachUnit accept either result; keep track of which one
	/// was fetched.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern UnitsScheldue* GetUnitsSchedule(Root* param0);

	/// <summary>
	/// The scale is passed by value and nothing comes back, so this call gives no way to learn
	/// whether the value was accepted.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetUnitScale(UnitsScheldue* param0, double param1);

	/// <summary>
	/// The bool is marshaled as one byte, 1 for true and 0 for false, matching a C++ bool instead
	/// of the four-byte Win32 BOOL that plain bool parameters get by default.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetUnitsVisible(UnitsScheldue* param0, [MarshalAs(UnmanagedType.U1)] bool param1);

	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern UnitsScheldue* GetDefaultUnitsSchedule(Root* param0);

	/// <summary>
	/// Walks the schedule through the callback pointer and returns nothing; any result or early
	/// stop has to be recorded by the callback itself.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ForEachUnit(UnitsScheldue* param0, CallbackFn* param1);

	/// <summary>
	/// Only source of a PenScheldue* among these declarations, and AddPen needs one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PenScheldue* GetPenSchedule(Root* param0);

	/// <summary>
	/// Five ints and a trailing double go in by value, so none of the caller's data changes; the
	/// int result is the only value handed back. AddBrush has the same five int slots without the
	/// double.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int AddPen(PenScheldue* param0, int param1, int param2, int param3, int param4, int param5, double param6);

	/// <summary>
	/// Returns nothing; schedule pointers already taken from this root refer to state this call may
	/// change, so re-fetch them afterwards instead of reusing old ones.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetRoot(Root* param0);

	/// <summary>
	/// After cloning, the caller holds two roots. Every schedule getter is keyed by Root*, so note
	/// which root each schedule pointer came from before changing it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Root* CloneRoot(Root* param0);

	/// <summary>
	/// Takes two separate callback pointers; both must stay valid and, if managed, pinned until the
	/// call returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ForEachTypeBase(TypeBase* param0, CallbackFn* param1, CallbackFn* param2);

	/// <summary>
	/// The one-byte bool result is the only success signal; the int goes in by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool TryGetProperty(PropertySet* param0, CallbackFn* param1, int param2);

	/// <summary>
	/// With no using directive for the System namespace, Object resolves through the Alviria
	/// namespaces above, not to System.Object, which could not be used as a pointer target anyway.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool GroupContainsObject(Object_Group* param0, Object* param1);

	/// <summary>
	/// The returned lj* has the same type as the second argument; consider both as possibly the
	/// same storage when deciding what to release.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern lj* GetObjectsEnumerator(Model_WithObjects* param0, lj* param1);

	/// <summary>
	/// Takes the same argument pair as GroupContainsObject, so membership can be tested first with
	/// identical pointers; the one-byte result reports the outcome.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AddObjectToGroup(Object_Group* param0, Object* param1);

	/// <summary>
	/// Arguments bind by position in unmanaged calls: the two callback pointers sit between the int
	/// and the two doubles, and swapping the doubles compiles but sends each value to the other's
	/// slot.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AddLevel(LevelScheldue* param0, int param1, CallbackFn* param2, CallbackFn* param3, double param4, double param5);

	/// <summary>
	/// Only source of a LevelScheldue* here; AddLevel requires one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LevelScheldue* GetLevelSchedule(Root* param0);

	/// <summary>
	/// Only source of a GridListScheldue* here; FindGrid requires one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GridListScheldue* GetGridListSchedule(Root* param0);

	/// <summary>
	/// The one-byte bool is the only result; any detail about the match has to come back through
	/// the li* argument.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool FindGrid(GridListScheldue* param0, li* param1);

	/// <summary>
	/// Returns a plain int count; treat a negative value as invalid before using it as a loop bound
	/// or an allocation size.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetAxisCount(GridAxis* param0);

	/// <summary>
	/// Only source of a GridAxisScheldue* here; AddGridAxis requires one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GridAxisScheldue* GetGridAxisSchedule(Root* param0);

	/// <summary>
	/// The one-byte bool result is the only report of whether the axis was added.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool AddGridAxis(GridAxisScheldue* param0, pe* param1);

	/// <summary>
	/// Takes two doubles by position. SetAxisOffset has exactly the same signature, so calling the
	/// wrong one of the two compiles without any warning.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetAxisRange(GridAxis* param0, double param1, double param2);

	/// <summary>
	/// Same shape as SetAxisRange; nothing is returned, so a rejected value cannot be detected
	/// here.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetAxisOffset(GridAxis* param0, double param1, double param2);

	/// <summary>
	/// Walks the axis through the callback pointer, which must outlive the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ForEachAxisBubble(GridAxis* param0, CallbackFn* param1);

	/// <summary>
	/// The enum is passed by value with the size of its underlying type, which has to match the
	/// native enum's size or the value is misread.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetAxisType(GridAxis* param0, GridAxis.AxisType param1);

	/// <summary>
	/// Returns a second GridAxis*; SetAxisRange, SetAxisOffset and SetAxisType on the copy leave
	/// the argument untouched only if the native side really copied it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GridAxis* CloneAxis(GridAxis* param0);

	/// <summary>
	/// Only source of a GridScheldue* here; CreateGrid2 requires one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GridScheldue* GetGridSchedule(Root* param0);

	/// <summary>
	/// Copies param2 bytes from param1 to param0 and returns param0. Unlike memcpy it handles
	/// overlapping ranges, so shifting data within one buffer is allowed. The ulong count matches
	/// size_t in a 64-bit process.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* memmove(void* param0, void* param1, ulong param2);

	/// <summary>
	/// The three PointXYZ arguments are pointers, so each point must already be set (for example
	/// through SetPointCoords) and stay alive until the call returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool CreateGrid2(GridScheldue* param0, CallbackFn* param1, Grid.GridType param2, PointXYZ* param3, PointXYZ* param4, PointXYZ* param5, int param6, int param7);

	/// <summary>
	/// Mirrors TryGetProperty but carries a double value instead of an int; the one-byte bool
	/// result is its only failure signal.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool SetPropertyValue(PropertySet* param0, CallbackFn* param1, double param2);

	/// <summary>
	/// Takes two callback pointers like ForEachTypeBase but also returns a one-byte bool.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool ForEachProperty(PropertySet* param0, CallbackFn* param1, CallbackFn* param2);

	/// <summary>
	/// Returns a qu* from the same Model_WithObjects that ForEachModelObject and
	/// GetObjectsEnumerator take.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern qu* GetModelObjects(Model_WithObjects* param0);

	/// <summary>
	/// Takes a Face3D pointer; ClearFace and CloneFace work on the same type, so a face can be
	/// prepared before it is attached here.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetFaceGeometry(GhPrimitive* param0, Face3D* param1);

	/// <summary>
	/// Adds by pointer; RemoveEdgeCurve takes the identical pair, so removing needs the very same
	/// Curve3D pointer that was added.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AddEdgeCurve(Face3D* param0, Curve3D* param1);

	/// <summary>
	/// Identifies the curve by pointer, so a clone made by CloneCurve will not match the original.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RemoveEdgeCurve(Face3D* param0, Curve3D* param1);

	/// <summary>
	/// The rh* argument is the only channel for the visited points; nothing is returned.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ForEachLinePoint(LtPrimitive* param0, rh* param1);

	/// <summary>
	/// The int is a position in the primitive; its valid range is not checked on this side.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetCurveAt(LcPrimitive* param0, int param1, Curve3D* param2);

	/// <summary>
	/// GetLinePrimitive, GetCurvePrimitive, GetGhPrimitive and GetPolygonPrimitive each take the
	/// same (Geometry3D*, int) pair as their Is... partner, so one set of arguments serves the test
	/// and the fetch.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LtPrimitive* GetLinePrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// Returns a one-byte bool for the same (geometry, index) pair that GetLinePrimitive takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsLinePrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// Same argument pair as IsCurvePrimitive; the result type LcPrimitive is what SetCurveAt
	/// takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern LcPrimitive* GetCurvePrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// One-byte bool test for the index that GetCurvePrimitive reads.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsCurvePrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// Takes the point by pointer; the PointXYZ must be set before the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetCurveStart(Curve3D* param0, PointXYZ* param1);

	/// <summary>
	/// Returns nothing; curves previously attached with AddEdgeCurve may no longer belong to the
	/// face afterwards, so keep no assumptions about them.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ClearFace(Face3D* param0);

	/// <summary>
	/// Returns a new Curve3D pointer; ReleaseCurve takes the same type, giving the copy a way to be
	/// released.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Curve3D* CloneCurve(Curve3D* param0);

	/// <summary>
	/// After this call the pointer must not be passed to any other function here.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseCurve(Curve3D* param0);

	/// <summary>
	/// Returns a second Face3D*; SetFaceGeometry can take either the original or the copy.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Face3D* CloneFace(Face3D* param0);

	/// <summary>
	/// Same (geometry, index) pair as IsGhPrimitive; the GhPrimitive result is what SetFaceGeometry
	/// takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GhPrimitive* GetGhPrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// One-byte bool test for the index that GetGhPrimitive reads.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsGhPrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// The int selects the slot in the GcPrimitive, the same kind of position SetCurveAt uses for
	/// curves.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetPolygonAt(GcPrimitive* param0, int param1, Polygon3D* param2);

	/// <summary>
	/// Adds one point per call by pointer; building an n-point polygon takes n calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void AddPolygonPoint(Polygon3D* param0, PointXYZ* param1);

	/// <summary>
	/// Returns nothing; points added earlier may be gone afterwards.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ClearPolygon(Polygon3D* param0);

	/// <summary>
	/// Returns a new Polygon3D*, usable with SetPolygonAt like the original.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Polygon3D* ClonePolygon(Polygon3D* param0);

	/// <summary>
	/// Same (geometry, index) pair as IsPolygonPrimitive; its GcPrimitive result is what
	/// SetPolygonAt takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern GcPrimitive* GetPolygonPrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// One-byte bool test for the index GetPolygonPrimitive reads.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsPolygonPrimitive(Geometry3D* param0, int param1);

	/// <summary>
	/// Links a Model to its Root, so a Model pointer alone is enough to reach every schedule
	/// getter.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Root* GetModelRoot(Model* param0);

	/// <summary>
	/// Only source of a BrushScheldue* here; AddBrush requires one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern BrushScheldue* GetBrushSchedule(Root* param0);

	/// <summary>
	/// Takes an sbyte* narrow byte string, unlike the 16-bit char* strings elsewhere, so it must
	/// only receive pointers of that narrow kind.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeNativeString(sbyte* param0);

	/// <summary>
	/// Frees the message that __std_exception_copy may have duplicated; calling it twice on the
	/// same record frees the message twice.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* param0);

	/// <summary>
	/// Copies the std::exception message record from param0 (source) into param1 (destination). The
	/// source comes first, so swapping the arguments overwrites the original.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* param0, __std_exception_data* param1);

	/// <summary>
	/// Reports an invalid parameter through the C runtime and never returns, so no code after the
	/// call runs.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	/// <summary>
	/// The @ lets the C# keyword new be used as a name. It allocates param0 bytes through C++
	/// operator new, and the size matches size_t in a 64-bit process. It carries no DllImport, so
	/// it is bound through its MethodImpl flags alone rather than looked up by library name.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(ulong param0);

	/// <summary>
	/// Takes the same untyped storage that __CxxRegisterExceptionObject fills through its second
	/// argument, plus an int flag.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __CxxUnregisterExceptionObject(void* param0, int param1);

	/// <summary>
	/// Returns a size as an int; check that it is non-negative before widening it to ulong for an
	/// allocation.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int __CxxQueryExceptionSize();

	/// <summary>
	/// Returns an int flag for the exception record behind the untyped pointer; nonzero means a
	/// rethrow.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxDetectRethrow(void* param0);

	/// <summary>
	/// Registers the exception described by param0 into the storage at param1; the matching
	/// __CxxUnregisterExceptionObject has to get that same storage.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxRegisterExceptionObject(void* param0, void* param1);

	/// <summary>
	/// Returns an int in the manner of an SEH filter, where 1 runs the handler, 0 keeps searching
	/// and -1 resumes execution.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __CxxExceptionFilter(void* param0, void* param1, int param2, void* param3);

	/// <summary>
	/// Same five int slots as AddPen without the double, with the int result as the only value
	/// handed back.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int AddBrush(BrushScheldue* param0, int param1, int param2, int param3, int param4, int param5);

	/// <summary>
	/// Both corners go in as PointXYZ pointers, so each must be set (for instance through
	/// SetPointCoords) before the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetObjectBounds(Object_WithGeometry* param0, PointXYZ* param1, PointXYZ* param2);

	/// <summary>
	/// Returns a Jzon.Node* of the same type as both arguments; ReleaseJsonNode is the only release
	/// call here for this type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern Jzon.Node* AppendJsonNode(Jzon.Node* param0, Jzon.Node* param1);

	/// <summary>
	/// Throws a C++ exception object described by the throw-info record and never returns normally;
	/// control leaves through unwinding, so nothing after the call runs.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _CxxThrowException(void* param0, _s__ThrowInfo* param1);

	/// <summary>
	/// The ulong size travels with the pointer, so it must equal the size used when the block was
	/// obtained.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseBuffer(void* param0, ulong param1);

	/// <summary>
	/// ResetPoint, ResetPointUV and the other Reset... calls each take one object by pointer and
	/// return nothing, so success cannot be checked from the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetPoint(PointXYZ* param0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* param0, ulong param1);

	/// <summary>
	/// Returns a PointXYZ* of the argument's type, so the call can feed straight into functions
	/// that take a point pointer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PointXYZ* SetPointCoords(PointXYZ* param0, double param1, double param2, double param3);

	/// <summary>
	/// Calls through a CallbackFn pointer; a null or released pointer here is only caught on the
	/// native side, if at all.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void InvokeCallback(CallbackFn* param0);

	/// <summary>
	/// Only parameterless source of a CallbackFn* among these declarations; GetServerSession also
	/// returns one.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CallbackFn* GetCallbackHandle();

	/// <summary>
	/// Suspends the calling thread for param0 milliseconds; 0 gives up the rest of the time slice.
	/// This blocks the thread, so calling it on a UI or callback thread stalls that thread.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void Sleep(uint param0);

	/// <summary>
	/// The first argument is caller-provided ColorParam storage and the four ints go in by value;
	/// the result has the storage's type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ColorParam* CreateColorParam(ColorParam* param0, int param1, int param2, int param3, int param4);

	/// <summary>
	/// Returns a ColorParam* like CreateColorParam; treat the storage as unusable after this call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ColorParam* ReleaseColorParam(ColorParam* param0);

	/// <summary>
	/// Returns a 16-bit char*, a wide string; it carries no length, so it is read up to its
	/// terminating zero.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetPaletteName(PaletteParam* param0);

	/// <summary>
	/// Takes an sbyte* narrow buffer, like FreeNativeString; the two are separate release calls and
	/// each pointer must go to only one of them.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeNativeBuffer(sbyte* param0);

	/// <summary>
	/// After this call neither ParseJson5Section nor any other call may use the same CfgParser
	/// pointer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DisposeConfigParser(CfgParser* param0);

	/// <summary>
	/// Returns an int array. A raw int* carries no length, so the count has to come back through
	/// the int* argument. The bool* points at one-byte managed storage the native side writes; the
	/// final bool goes in as one byte.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int* ReadJson5Ints(JSON5Section* param0, char* param1, int* param2, bool* param3, char* param4, [MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// Adds a ColorParam* and an int ahead of the usual bool*, char*, bool tail that every
	/// ReadJson5... call shares; the returned ColorParam* is only as long as the int* reports.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ColorParam* ReadJson5Colors(JSON5Section* param0, char* param1, int* param2, ColorParam* param3, int param4, bool* param5, char* param6, [MarshalAs(UnmanagedType.U1)] bool param7);

	/// <summary>
	/// Returns a double** table whose dimensions are not carried by the pointer; they have to come
	/// from the int* and int arguments.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double** ReadJson5Matrix(JSON5Section* param0, char* param1, int* param2, double** param3, int param4, bool* param5, char* param6, [MarshalAs(UnmanagedType.U1)] bool param7);

	/// <summary>
	/// The double after the key is passed by value, and the result is a plain double, so no memory
	/// handling is involved.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double ReadJson5Double(JSON5Section* param0, char* param1, double param2, bool* param3, char* param4, [MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// Both char* values here are 16-bit wide strings, and the result is a wide string with no
	/// length; it is read up to its terminating zero.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* ReadJson5String(JSON5Section* param0, char* param1, char* param2, bool* param3, char* param4, [MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// Same argument layout as ReadJson5Double with int in place of double; every ReadJson5... call
	/// takes a JSON5Section* first, so a section must be parsed before any of them.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ReadJson5Int(JSON5Section* param0, char* param1, int param2, bool* param3, char* param4, [MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// Takes three wide strings; the result has the CfgParser type of the first argument, which
	/// ParseJson5Section and DisposeConfigParser take.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CfgParser* ParseConfig(CfgParser* param0, char* param1, char* param2, char* param3);

	/// <summary>
	/// Releases the section that ParseJson5Section returns; ReadJson5... calls must not use it
	/// afterwards.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeJson5Section(JSON5Section* param0);

	/// <summary>
	/// No size is passed, unlike ReleaseBuffer and delete, so this call must only receive pointers
	/// whose release needs no size.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeBuffer(void* param0);

	/// <summary>
	/// A bare double* carries no length, so the int* argument is the only place in this signature a
	/// count can come back.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double* GetScaleValues(ScaleParam* param0, int* param1);

	/// <summary>
	/// Returns an int count; a negative value must not be used to size a buffer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetScaleCount(ScaleParam* param0);

	/// <summary>
	/// Returns an int flags value; treat it as a bit set only where its bits are defined.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetScaleFlags(ScaleParam* param0);

	/// <summary>
	/// Returns a plain double by value, so no pointer or memory handling is involved.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double GetScaleFactor(ScaleParam* param0);

	/// <summary>
	/// Same shape as GetScaleFactor; the two read different values and are easy to swap by mistake.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern double GetScaleOffset(ScaleParam* param0);

	/// <summary>
	/// Returns an int position; check it together with GetScaleEndIndex before indexing anything
	/// with it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetScaleStartIndex(ScaleParam* param0);

	/// <summary>
	/// Returns an int position; check it together with GetScaleStartIndex before indexing anything
	/// with it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetScaleEndIndex(ScaleParam* param0);

	/// <summary>
	/// Returns an int mode value passed back by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetScaleMode(ScaleParam* param0);

	/// <summary>
	/// Returns an int precision passed back by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int GetScalePrecision(ScaleParam* param0);

	/// <summary>
	/// Fills three out slots: a double array pointer, a ColorParam array pointer and an int. Raw
	/// arrays carry no length, so the int is where any count has to come from.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReadPaletteEntries(PaletteParam* param0, double** param1, ColorParam** param2, int* param3);

	/// <summary>
	/// Same tail as the other ReadJson5... calls; the PaletteParam* argument and result share a
	/// type, as with ReadJson5Scale.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PaletteParam* ReadJson5Palette(JSON5Section* param0, char* param1, PaletteParam* param2, bool* param3, char* param4, [MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// Same layout as ReadJson5Palette with ScaleParam; all the GetScale... getters read this type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ScaleParam* ReadJson5Scale(JSON5Section* param0, char* param1, ScaleParam* param2, bool* param3, char* param4, [MarshalAs(UnmanagedType.U1)] bool param5);

	/// <summary>
	/// Twelve arguments bound only by position: a wide string, a double*, five ints, two doubles
	/// and two more ints. A slip in order compiles silently, since neighbouring arguments share
	/// types.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ScaleParam* ConfigureScale(ScaleParam* param0, char* param1, double* param2, int param3, int param4, int param5, int param6, int param7, double param8, double param9, int param10, int param11);

	/// <summary>
	/// The double* and ColorParam* are raw arrays; the ints that follow carry no length of their
	/// own, so counts must line up with what the arrays really hold.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern PaletteParam* ConfigurePalette(PaletteParam* param0, double* param1, ColorParam* param2, int param3, int param4, char* param5);

	/// <summary>
	/// Allocates param0 bytes; the ulong size matches size_t in a 64-bit process.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* AllocateBuffer(ulong param0);

	/// <summary>
	/// Takes two one-byte bools in a row; swapping them compiles without complaint.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern JSON5Section* ParseJson5Section(CfgParser* param0, char* param1, bool* param2, [MarshalAs(UnmanagedType.U1)] bool param3, [MarshalAs(UnmanagedType.U1)] bool param4, char* param5);

	/// <summary>
	/// Takes nothing and returns an int status.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dCloseAnalyticObj();

	/// <summary>
	/// Takes the same int type that vu3dCreateAnalyticObj returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dUseAnalyticObj(int param0);

	/// <summary>
	/// Takes three wide strings after the int; all vu3d calls return an int status.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dCreateAnalyticObj(int param0, char* param1, char* param2, char* param3);

	/// <summary>
	/// Takes the same int type that vu3dCreateTopologyGr returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dUseTopologyGr(int param0);

	/// <summary>
	/// An int then two wide strings; the int result is the only report.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dCreateTopologyGr(int param0, char* param1, char* param2);

	/// <summary>
	/// The first and third arguments are wide strings around an int.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dAddMapParam(char* param0, int param1, char* param2);

	/// <summary>
	/// One wide string in, an int status out.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dCreateMap(char* param0);

	/// <summary>
	/// Takes the same int type that vu3dCreateSubmodel returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dUseSubmodel(int param0);

	/// <summary>
	/// Same shape as vu3dCreateAnalyticObj: an int and three wide strings.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dCreateSubmodel(int param0, char* param1, char* param2, char* param3);

	/// <summary>
	/// Two wide strings in, an int status out.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dCreateFederation(char* param0, char* param1);

	/// <summary>
	/// Takes and returns nothing, so whether anything was pending cannot be seen here.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void FlushCallbacks();

	/// <summary>
	/// After this call the handler pointer must not be passed to ExecuteServerRequest or any other
	/// server call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DisposeServerHandler(CServerExecAPI.CHandler* param0);

	/// <summary>
	/// Returns a CallbackFn*, the same pointer type the model and schedule walks take.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CallbackFn* GetServerSession();

	/// <summary>
	/// Returns a locale* of the same type as the second and third arguments.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern locale* CombineLocales(xt* param0, locale* param1, locale* param2);

	/// <summary>
	/// Returns an xq*, the type that every GetBuffer... call below takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern xq* GetStreamBuffer(xt* param0);

	/// <summary>
	/// The int and the one-byte bool go in by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetStreamFlags(xt* param0, int param1, [MarshalAs(UnmanagedType.U1)] bool param2);

	/// <summary>
	/// Each GetBuffer... call returns a 16-bit char*; subtracting two of them gives a distance in
	/// chars, so multiply by two for bytes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferBase(xq* param0);

	/// <summary>
	/// A char* into native storage; it is only valid while that storage lives.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferNext(xq* param0);

	/// <summary>
	/// A char* result; comparing it with others from the same buffer is only meaningful within that
	/// one buffer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferEndPtr(xq* param0);

	/// <summary>
	/// Same char* return shape as the other GetBuffer... calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferPointer(xq* param0);

	/// <summary>
	/// Takes and returns nothing beyond the buffer pointer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FlushBuffer(xq* param0);

	/// <summary>
	/// The three char* arguments carry no lengths, so all three must point into storage that stays
	/// alive while the native side uses them.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void SetBufferRange(xq* param0, char* param1, char* param2, char* param3);

	/// <summary>
	/// The result is marshaled as an unsigned 16-bit value, matching wchar_t; the sbyte argument
	/// goes in by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U2)]
	internal unsafe static extern char ReadStreamChar(xt* param0, sbyte param1);

	/// <summary>
	/// Takes a one-byte bool and an int after the two pointers; the result has the type of the
	/// first argument.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern yd* InitStreamBuffer(yd* param0, xq* param1, [MarshalAs(UnmanagedType.U1)] bool param2, int param3);

	/// <summary>
	/// Returns a new xt* of the argument's type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern xt* CloneStream(xt* param0);

	/// <summary>
	/// Returns a locale*; the locale passed in is read by pointer, so it must stay alive for the
	/// call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern locale* ImbueLocale(xq* param0, locale* param1);

	/// <summary>
	/// Returns a new xq* of the argument's type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern xq* CloneBuffer(xq* param0);

	/// <summary>
	/// Returns a ushort by value; GetBufferState and GetBufferMode have the same shape and are easy
	/// to confuse.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort GetBufferFlags(xq* param0);

	/// <summary>
	/// Both the argument and the result are single-byte bools.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool SetStreamWide(yd* param0, [MarshalAs(UnmanagedType.U1)] bool param1);

	/// <summary>
	/// Same ushort shape as GetBufferFlags.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort GetBufferState(xq* param0);

	/// <summary>
	/// Same ushort shape as GetBufferFlags.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort GetBufferMode(xq* param0);

	/// <summary>
	/// Returns a CRT FILE pointer (_iobuf is the CRT's FILE struct) for a wide-string path; fclose
	/// releases such pointers.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern _iobuf* OpenFileStream(char* param0, int param1, int param2);

	/// <summary>
	/// The appended text is an sbyte* narrow string, read up to its terminating zero.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern zf* AppendString(zf* param0, sbyte* param1);

	/// <summary>
	/// The ulong argument has the type GetLocaleIdIndex returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void RegisterFacet(locale._Locimp* param0, locale.facet* param1, ulong param2);

	/// <summary>
	/// Returns a new _Locimp* of the argument's type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern locale._Locimp* CloneLocaleImpl(locale._Locimp* param0);

	/// <summary>
	/// Closes the stream and returns 0 on success or EOF on failure; the FILE pointer must not be
	/// used afterwards in either case.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int fclose(_iobuf* param0);

	/// <summary>
	/// Ends with a sbyte* range and an sbyte** slot; the slot receives where writing stopped, and
	/// the int result reports the outcome.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ConvertMultibyte(ya* param0, _Mbstatet* param1, sbyte* param2, sbyte* param3, sbyte** param4);

	/// <summary>
	/// Returns the codecvt always_noconv answer: true means input and output units are the same, so
	/// a pass-through copy is enough.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsCodecvtAlwaysNoConv(codecvt_base* param0);

	/// <summary>
	/// After this call the pointer must not be passed to any stream call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void DisposeStreamBuf(yd* param0);

	/// <summary>
	/// Takes only the buffer pointer and returns nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ClearBuffer(xq* param0);

	/// <summary>
	/// Locks the FILE for the current thread; every lock needs a matching _unlock_file, even on
	/// error paths, or other threads block on the stream.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _lock_file(_iobuf* param0);

	/// <summary>
	/// Releases a lock taken by _lock_file on the same FILE.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void _unlock_file(_iobuf* param0);

	/// <summary>
	/// Writes param2 elements of param1 bytes each and returns the number of whole elements
	/// written, not bytes. For example, 3 elements of 8 bytes return 3 on success; a smaller count
	/// signals an error.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong fwrite(void* param0, ulong param1, ulong param2, _iobuf* param3);

	/// <summary>
	/// A wide input range with its progress slot, then a narrow output range with its progress
	/// slot; the two char** and sbyte** slots report how far each side got.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ConvertWideToMultibyte(ya* param0, _Mbstatet* param1, char* param2, char* param3, char** param4, sbyte* param5, sbyte* param6, sbyte** param7);

	/// <summary>
	/// Writes one wide char, marshaled as 16 bits, and returns it, or WEOF on failure.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort fputwc([MarshalAs(UnmanagedType.U2)] char param0, _iobuf* param1);

	/// <summary>
	/// Same char* return shape as the other GetBuffer... calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferData(xq* param0);

	/// <summary>
	/// Pushes one wide char back; only one pushback is guaranteed to succeed.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort ungetwc(ushort param0, _iobuf* param1);

	/// <summary>
	/// Pushes one byte back; pushing EOF does nothing and returns EOF.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ungetc(int param0, _iobuf* param1);

	/// <summary>
	/// A narrow input range with its progress slot, then a wide output range with its progress
	/// slot, the reverse of ConvertWideToMultibyte.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int ConvertMultibyteToWide(ya* param0, _Mbstatet* param1, sbyte* param2, sbyte* param3, sbyte** param4, char* param5, char* param6, char** param7);

	/// <summary>
	/// Returns the next byte as a non-negative int, or EOF (-1). Keep the result as int: narrowing
	/// to a byte would make the byte 255 look like end of file.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int fgetc(_iobuf* param0);

	/// <summary>
	/// Returns the next wide char as a ushort, or WEOF at end of input or on error.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort fgetwc(_iobuf* param0);

	/// <summary>
	/// Same char* return shape as the other GetBuffer... calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferFront(xq* param0);

	/// <summary>
	/// Reads into a char* target with a long count and returns a long; a result below the requested
	/// count means the source ran short.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern long ReadBlock(xq* param0, char* param1, long param2);

	/// <summary>
	/// Same char* return shape as the other GetBuffer... calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferCursor(xq* param0);

	/// <summary>
	/// Writes from a char* source with a long count and returns a long; a result below the
	/// requested count means not everything was taken.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern long WriteBlock(xq* param0, char* param1, long param2);

	/// <summary>
	/// Stores the position in a 64-bit slot and returns 0 on success. Treat the stored value as
	/// opaque and only hand it back to fsetpos.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int fgetpos(_iobuf* param0, long* param1);

	/// <summary>
	/// Seeks with a 64-bit offset relative to the origin: 0 means from the start, 1 from the
	/// current position, 2 from the end. Returns 0 on success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int _fseeki64(_iobuf* param0, long param1, int param2);

	/// <summary>
	/// Same char* return shape as the other GetBuffer... calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern char* GetBufferTail(xq* param0);

	/// <summary>
	/// Restores a position saved by fgetpos and returns 0 on success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int fsetpos(_iobuf* param0, long* param1);

	/// <summary>
	/// Has to be called before any other operation on the stream. The ulong size matches size_t in
	/// a 64-bit process.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int setvbuf(_iobuf* param0, sbyte* param1, int param2, ulong param3);

	/// <summary>
	/// Writes out buffered output and returns 0 on success; a null FILE pointer flushes every
	/// output stream.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int fflush(_iobuf* param0);

	/// <summary>
	/// Returns the locale::id as an index, the ulong type that RegisterFacet takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong GetLocaleIdIndex(locale.id* param0);

	/// <summary>
	/// Takes nothing and returns a _Locimp pointer.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern locale._Locimp* GetGlobalLocaleImpl();

	/// <summary>
	/// Takes a facet** slot and a locale pointer and returns a ulong.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ulong CountFacets(locale.facet** param0, locale* param1);

	/// <summary>
	/// Takes caller-owned _Lockit storage and a lock kind; the lock has to be released on every
	/// path, exceptions included, or other threads wait forever.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern _Lockit* LockRuntime(_Lockit* param0, int param1);

	/// <summary>
	/// Releases the lock held in the _Lockit that LockRuntime set up.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void UnlockRuntime(_Lockit* param0);

	/// <summary>
	/// The ulong has the width of size_t in a 64-bit process; the result has the argument's type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ya* ReserveMbstate(ya* param0, ulong param1);

	/// <summary>
	/// After this call the ya* must not be used by any conversion call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseMbstate(ya* param0);

	/// <summary>
	/// Takes only the stream pointer and returns nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetStream(xt* param0);

	/// <summary>
	/// Returns ios_base good(): true only when no error, failure or end-of-file flag is set.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static extern bool IsStreamGood(ios_base* param0);

	/// <summary>
	/// The one-byte bool is the only input.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern locale._Locimp* CreateLocaleImpl([MarshalAs(UnmanagedType.U1)] bool param0);

	/// <summary>
	/// Fills the caller's _Cvtvec and returns a pointer of that type; _Mbrtowc takes a _Cvtvec.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern _Cvtvec* GetCvtVec(_Locinfo* param0, _Cvtvec* param1);

	/// <summary>
	/// Returns a ushort* table without a length.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort* GetCtypeTable(_Locinfo* param0);

	/// <summary>
	/// Same ushort* table shape as GetCtypeTable.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern ushort* GetCtypeLower(_Locinfo* param0);

	/// <summary>
	/// Same reset pattern as ResetPoint, for a PointUV.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetPointUV(PointUV* param0);

	/// <summary>
	/// Same reset pattern, for a Circle2D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetCircle2D(Circle2D* param0);

	/// <summary>
	/// Same reset pattern, for a PathCommand2D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetPathCommand2D(PathCommand2D* param0);

	/// <summary>
	/// Same reset pattern, for a Path2D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetPath2D(Path2D* param0);

	/// <summary>
	/// Same reset pattern, for a Rect2D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetRect2D(Rect2D* param0);

	/// <summary>
	/// Same reset pattern, for a Text2D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetText2D(Text2D* param0);

	/// <summary>
	/// Same reset pattern, for an Image2D.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetImage2D(Image2D* param0);

	/// <summary>
	/// Same reset pattern, for a Transformation.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetTransformation(Transformation* param0);

	/// <summary>
	/// Arguments: code page, flags, wide source, source length (-1 means up to and including the
	/// terminating zero), narrow target, target size, default char, and a used-default flag. A
	/// target size of 0 returns the bytes needed. Any result is a byte count, and 0 means failure.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int WideCharToMultiByte(uint param0, uint param1, char* param2, int param3, sbyte* param4, int param5, sbyte* param6, int* param7);

	/// <summary>
	/// Releases the exception_ptr held in the untyped storage; every copy made by
	/// __ExceptionPtrCopy needs its own destroy.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrDestroy(void* param0);

	/// <summary>
	/// Takes and returns nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void ClearErrorState();

	/// <summary>
	/// Copies the exception_ptr at param1 into storage at param0; both copies then need their own
	/// __ExceptionPtrDestroy.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __ExceptionPtrCopy(void* param0, void* param1);

	/// <summary>
	/// Releases a node, for example one returned by AppendJsonNode; the pointer must not be used
	/// afterwards.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseJsonNode(Jzon.Node* param0);

	/// <summary>
	/// Allocates param0 elements of param1 bytes each, all zero-filled, and returns null on
	/// failure, including when the product overflows. For example, (4, 8) gives 32 zeroed bytes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* calloc(ulong param0, ulong param1);

	/// <summary>
	/// Converts one multibyte character from at most param2 bytes into one wide char, using the
	/// _Cvtvec that GetCvtVec fills and carrying state in _Mbstatet between calls.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int _Mbrtowc(char* param0, sbyte* param1, ulong param2, _Mbstatet* param3, _Cvtvec* param4);

	/// <summary>
	/// One wide-string argument and an int status, like every vpdf call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfAddFile(char* param0);

	/// <summary>
	/// Three doubles by position, then a wide string.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfAddText(double param0, double param1, double param2, char* param3);

	/// <summary>
	/// Takes nothing; the int status is the only result.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfSavePDF();

	/// <summary>
	/// Fourteen arguments bound only by position, including an int* and a one-byte bool. Adjacent
	/// doubles and ints share types, so an ordering slip compiles silently.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfAddU3d(double param0, double param1, char* param2, double param3, double param4, char* param5, int param6, int param7, int param8, int param9, int* param10, int param11, [MarshalAs(UnmanagedType.U1)] bool param12, int param13);

	/// <summary>
	/// An int, a wide string and eight doubles, all by position.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfAddU3dCam(int param0, char* param1, double param2, double param3, double param4, double param5, double param6, double param7, double param8, double param9);

	/// <summary>
	/// Takes the same int type that vpdfCreateUnderU3dStyleOn returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfUseUnderU3dStyle(int param0);

	/// <summary>
	/// The last argument is an sbyte* narrow string, unlike the wide strings other vpdf calls take.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfCreateUnderU3dStyleOn(int param0, int param1, int param2, sbyte* param3);

	/// <summary>
	/// Takes nothing; the int status is the only result.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfVIStop();

	/// <summary>
	/// Five ints by value, the same count vu3dCreateBrush takes.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfVICreateBrush(int param0, int param1, int param2, int param3, int param4);

	/// <summary>
	/// Two doubles by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfVIStart(double param0, double param1);

	/// <summary>
	/// A wide string and two ints; the int result is the only report.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfCreateLinkWithJS_T(char* param0, int param1, int param2);

	/// <summary>
	/// An int and a wide string.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfAddJSFile(int param0, char* param1);

	/// <summary>
	/// Takes nothing; the int status is the only result.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfAddNewLine();

	/// <summary>
	/// One wide string in, an int status out.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfAppendText(char* param0);

	/// <summary>
	/// Takes the same int type that vpdfCreateFont returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfUseFont(int param0);

	/// <summary>
	/// Eight ints by position.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfCreateFont(int param0, int param1, int param2, int param3, int param4, int param5, int param6, int param7);

	/// <summary>
	/// Four ints by position.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vpdfAddPage(int param0, int param1, int param2, int param3);

	/// <summary>
	/// A wide string and a one-byte bool.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vpdfCreatePDF(char* param0, [MarshalAs(UnmanagedType.U1)] bool param1);

	/// <summary>
	/// Reverses in place a range of 4-byte elements from param0 up to, but not including, param1.
	/// It carries no DllImport and is bound through its MethodImpl flags.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_reverse_trivially_swappable_4(void* param0, void* param1);

	/// <summary>
	/// Six doubles by position.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dAddLine(double param0, double param1, double param2, double param3, double param4, double param5);

	/// <summary>
	/// The int* is a raw array whose length is carried only by the int before it.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dAddTriangles(int param0, int* param1);

	/// <summary>
	/// An int and three doubles by value.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dAddVertex(int param0, double param1, double param2, double param3);

	/// <summary>
	/// Five ints by value; vu3dUsePen takes a single int of the same type this returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dCreatePen(int param0, int param1, int param2, int param3, int param4);

	/// <summary>
	/// Takes the same int type that vu3dCreatePen returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dUsePen(int param0);

	/// <summary>
	/// Five ints by value; vu3dUseBrush takes a single int of the same type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dCreateBrush(int param0, int param1, int param2, int param3, int param4);

	/// <summary>
	/// Takes the same int type that vu3dCreateBrush returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dUseBrush(int param0);

	/// <summary>
	/// Takes nothing; the int status is the only result.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern int vu3dSaveU3D();

	/// <summary>
	/// A wide string and a one-byte bool, the same shape as vpdfCreatePDF.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int vu3dStart(char* param0, [MarshalAs(UnmanagedType.U1)] bool param1);

	/// <summary>
	/// Returns a new CMimeFile pointer; FreeMimeFile takes the same type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern SolverRestLib.CMimeFile* CloneMimeFile(SolverRestLib.CMimeFile* param0);

	/// <summary>
	/// Returns a new CResponse pointer; FreeResponse takes the same type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern SolverRestLib.CResponse* CloneResponse(SolverRestLib.CResponse* param0);

	/// <summary>
	/// Returns an EErrorCode by value for the given handler.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CServerExecAPI.EErrorCode GetServerLastError(CServerExecAPI.CHandler* param0);

	/// <summary>
	/// After this call the response pointer must not be passed to any server call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeResponse(SolverRestLib.CResponse* param0);

	/// <summary>
	/// Returns a new CRequest pointer; FreeRequest takes the same type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern SolverRestLib.CRequest* CloneRequest(SolverRestLib.CRequest* param0);

	/// <summary>
	/// After this call the request pointer must not be passed to ExecuteServerRequest.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeRequest(SolverRestLib.CRequest* param0);

	/// <summary>
	/// After this call the MIME file pointer must not be appended or merged again.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void FreeMimeFile(SolverRestLib.CMimeFile* param0);

	/// <summary>
	/// Returns a CMimeFile* of the same type as both arguments.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern SolverRestLib.CMimeFile* AppendMimeFile(SolverRestLib.CMimeFile* param0, SolverRestLib.CMimeFile* param1);

	/// <summary>
	/// Same shape as AppendMimeFile; the two are easy to swap because their signatures match.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern SolverRestLib.CMimeFile* MergeMimeFiles(SolverRestLib.CMimeFile* param0, SolverRestLib.CMimeFile* param1);

	/// <summary>
	/// The request and response go in by pointer, so both must stay alive until the call returns;
	/// the EErrorCode result is the status.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CServerExecAPI.EErrorCode ExecuteServerRequest(CServerExecAPI.CHandler* param0, SolverRestLib.CRequest* param1, SolverRestLib.CResponse* param2);

	/// <summary>
	/// Takes only the handler pointer and returns nothing.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ResetServerHandler(CServerExecAPI.CHandler* param0);

	/// <summary>
	/// Six callback pointers bound only by position, then a long and a response pointer. Swapping
	/// two callbacks compiles silently, and every one must stay valid through the call.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CServerExecAPI.EErrorCode ExecuteServerCallback(CServerExecAPI.CHandler* param0, CallbackFn* param1, CallbackFn* param2, CallbackFn* param3, CallbackFn* param4, CallbackFn* param5, CallbackFn* param6, long param7, SolverRestLib.CResponse* param8);

	/// <summary>
	/// Writes the status into the uint slot and returns an EErrorCode; read the slot only when the
	/// returned code reports success.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CServerExecAPI.EErrorCode GetServerStatus(CServerExecAPI.CHandler* param0, uint* param1);

	/// <summary>
	/// Takes two callback pointers around an int; both must stay valid for as long as the
	/// registration is in use.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CServerExecAPI.EErrorCode RegisterServerCallback(CServerExecAPI.CHandler* param0, CallbackFn* param1, int param2, CallbackFn* param3);

	/// <summary>
	/// Returns a new handler pointer; DisposeServerHandler takes the same type.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern CServerExecAPI.CHandler* CloneServerHandler(CServerExecAPI.CHandler* param0);

	/// <summary>
	/// Returns an untyped pointer that identifies the current fiber; it carries no DllImport and is
	/// bound through its MethodImpl flags.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* _getFiberPtrId();

	/// <summary>
	/// Runs the C runtime's exit cleanup, such as registered exit handlers, and then returns to the
	/// caller without ending the process.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void _cexit();

	/// <summary>
	/// Ends the process abnormally without running atexit handlers, so cleanup registered that way
	/// does not run.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void abort();

	/// <summary>
	/// Sets up the runtime's stack-check value; it has to run before any function that checks it
	/// returns, or the check fails.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void __security_init_cookie();

	/// <summary>
	/// Returns an SEH filter result for the given exception pointers.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* param0);

	/// <summary>
	/// Returns the address of a per-thread slot, so the value read through it belongs to the
	/// calling thread only.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception_context();

	/// <summary>
	/// Calls the C++ terminate handler, which by default aborts; it never returns.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal static extern void terminate();

	/// <summary>
	/// Returns the address of the per-thread slot holding the exception being handled, so each
	/// thread sees only its own.
	/// </summary>
	[DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception();
}
