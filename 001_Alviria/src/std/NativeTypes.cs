// Native (C++ runtime and maker library) types and externs named by the decompiled glue: empty stand-ins, layout unknown.
using System.Runtime.CompilerServices;
using RoomSplitter;
namespace std
{
	/// <summary>
	/// Each struct here has no fields, yet C# gives an empty struct a size of 1. So sizeof is 1,
	/// and a pointer such as std.ElementPointer* moves one byte per increment.
	/// </summary>
	internal struct AllocatorRebind { }
	internal struct BrushBase { }
	internal struct BrushHolder { }
	internal struct BrushStorage { }
	internal struct CallbackFn { }
	internal struct ConstNodeRef { }
	internal struct ContainerBase { }
	internal struct DequeBase { }
	internal struct DequeNodeAllocator { }
	internal struct DequeNodeBlock { }
	internal struct DequeRebindSource { }
	internal struct ElementAccessor { }
	internal struct ElementPointer { }
	internal struct ElementView { }
	internal struct ExactArgsHolder { }
	internal struct FacetHolder { }
	internal struct ForwardStateA { }
	internal struct ForwardStateB { }
	internal struct ForwardStateC { }
	internal struct ForwardStateD { }
	internal struct HandleBlock { }
	internal struct IntBucket { }
	internal struct MoveStateA { }
	internal struct MoveStateB { }
	internal struct NativeRecord16_17 { }
	internal struct NativeRecord16_21 { }
	internal struct NativeRecord16_22 { }
	internal struct NodeAllocator { }
	internal struct NodeBlock { }
	internal struct NodeRef { }
	internal struct NodeState { }
	internal struct OutputTag { }
	internal struct PairView { }
	internal struct PathCommandAllocator { }
	internal struct PathCommandRebind { }
	internal struct PenBase { }
	internal struct PenHolder { }
	internal struct PenStorage { }
	internal struct PointerStorage { }
	internal struct PreparedState { }
	internal struct ProxyHandle { }
	internal struct QueueHead { }
	internal struct QueueIterator { }
	internal struct RangeHandle { }
	internal struct ReadyState { }
	/// <summary>
	/// Record16B and the Record24* structs appear below only as pointer targets (Record24T*,
	/// Record24E* and others). Managed code never reads their contents and only hands their
	/// addresses to the externs.
	/// </summary>
	internal struct Record16B { }
	internal struct Record24E { }
	internal struct Record24F { }
	internal struct Record24G { }
	internal struct Record24H { }
	internal struct Record24I { }
	internal struct Record24J { }
	internal struct Record24K { }
	internal struct Record24P { }
	internal struct Record24T { }
	internal struct Record24W { }
	internal struct SizeHolder { }
	internal struct SwapHandleA { }
	internal struct SwapHandleB { }
	internal struct SwapHandleC { }
	internal struct SwapStateA { }
	internal struct SwapStateB { }
	internal struct SwapTarget { }
	internal struct TraitsHolder { }
	internal struct ValueHolder { }
	internal struct VectorBase { }
	internal struct VectorNodeAllocator { }
	internal struct VectorNodeBlock { }
	internal struct VectorRebindSource { }
	internal struct VectorTraits { }
	internal struct VectorValueAllocator { }
	internal struct VectorValueRebind { }
	internal struct ZeroPairStorage { }
	/// <summary>
	/// Leading underscores are legal identifier characters in C#, so these names compile as
	/// ordinary empty structs.
	/// </summary>
	internal struct _Container_base0 { }
	internal struct _Facet_base { }
	internal struct _Fake_allocator { }
	internal struct _Fake_proxy_ptr_impl { }
	internal struct _Iterator_base0 { }
	internal struct _Iterator_base12 { }
	internal struct _One_then_variadic_args_t { }
	internal struct _Zero_then_variadic_args_t { }
	/// <summary>
	/// The short-named structs from du to zf are empty like the rest. Several of them (sb, ru, rx,
	/// ry) appear in the extern signatures of Module1.
	/// </summary>
	internal struct du { }
	internal struct dv { }
	internal struct exception_ptr { }
	internal struct gm { }
	internal struct gn { }
	internal struct istream { }
	internal struct kb { }
	internal struct ki { }
	internal struct kl { }
	internal struct kr { }
	internal struct lb { }
	internal struct ld { }
	internal struct li { }
	internal struct lj { }
	internal struct lp { }
	internal struct md { }
	internal struct me { }
	internal struct nf { }
	internal struct ostream { }
	internal struct pe { }
	internal struct qu { }
	internal struct qv { }
	internal struct qw { }
	internal struct qx { }
	internal struct qy { }
	internal struct ra { }
	internal struct rb { }
	internal struct rc { }
	internal struct rd { }
	internal struct re { }
	internal struct rf { }
	internal struct rg { }
	internal struct rh { }
	internal struct rs { }
	internal struct rt { }
	internal struct ru { }
	internal struct rv { }
	internal struct rw { }
	internal struct rx { }
	internal struct ry { }
	internal struct sa { }
	internal struct sb { }
	internal struct sd { }
	internal struct sf { }
	internal struct sj { }
	internal struct xq { }
	internal struct xt { }
	internal struct ya { }
	internal struct yd { }
	internal struct zf { }
	/// <summary>
	/// gy and ke each nest their own empty _Bxty. These are two distinct types, named std.gy._Bxty
	/// and std.ke._Bxty.
	/// </summary>
	internal struct gy { internal struct _Bxty { } }
	internal struct ke { internal struct _Bxty { } }
}
namespace std.filesystem
{
	/// <summary>
	/// FilePath sits in the child namespace std.filesystem, so code inside namespace std can reach
	/// it as filesystem.FilePath.
	/// </summary>
	internal struct FilePath { }
}
namespace msclr.interop.details
{
	internal struct jr { }
	internal struct ManagedHandle { }
}
namespace an
{
	/// <summary>
	/// an.__clr_placement_new_t and ba.__clr_placement_new_t share a name but are separate types
	/// because their namespaces differ. A file that imports both namespaces must qualify the name
	/// to avoid an ambiguity error.
	/// </summary>
	internal struct __clr_placement_new_t { }
}
namespace ba
{
	internal struct __clr_placement_new_t { }
}
namespace Jzon
{
	/// <summary>
	/// Node nests two empty structs, addressed as Jzon.Node.iterator and Jzon.Node.const_iterator.
	/// </summary>
	internal struct Node { internal struct iterator { } internal struct const_iterator { } }
}
namespace GalvaVio.RevitMappingEditorDll
{
	/// <summary>
	/// The struct has the same name as the namespace that holds it. krx therefore names it by full
	/// qualification, so the struct and not the namespace is meant.
	/// </summary>
	internal struct RevitMappingEditorDll { }
}
namespace GalvaVio.RevitMappingEditorDll.Properties
{
	internal struct PropertyParameter { }
}
/// <summary>
/// These structs are declared outside any namespace and so live in the global namespace. This lets
/// Module1's signatures name JSON5Section* and CfgParser* without qualification.
/// </summary>
internal struct _iobuf { }
internal struct _Mbstatet { }
internal struct _Locinfo { }
internal struct _Lockit { }
internal struct _Cvtvec { }
internal struct _EXCEPTION_POINTERS { }
internal struct _s__ThrowInfo { }
internal struct __std_exception_data { }
internal struct codecvt_base { }
internal struct ios_base { }
/// <summary>
/// locale nests three empty structs, each reached through it, e.g. locale.facet.
/// </summary>
internal struct locale { internal struct _Locimp { } internal struct facet { } internal struct id { } }
internal struct CfgParser { }
internal struct JSON5Section { }
// Blank-named native calls of the glue: no library or entry is named (a blank DllImport cannot compile).
internal partial class Module1
{
	/// <summary>
	/// In a C# multi-declarator the pointer type applies to every name. Both gbt and gbx are
	/// therefore pointers to a managed function pointer that takes no arguments and returns void,
	/// and as statics they start null.
	/// </summary>
	internal static unsafe delegate*<void>* gbt, gbx;
	/// <summary>
	/// Like any static ulong, gbu starts at 0 until assigned.
	/// </summary>
	internal static ulong gbu;
	/// <summary>
	/// Every extern here is marked InternalCall and has no C# body, so the runtime must supply the
	/// implementation. The @ prefix lets the keyword new serve as a method name; delete needs no
	/// prefix because it is not a C# keyword.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void* @new(ulong param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void delete(void* param0, ulong param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void __ExceptionPtrDestroy(void* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void __ExceptionPtrCopy(void* param0, void* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void geg();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void* gdt(ulong param0);
	/// <summary>
	/// Pointer parameters and returns require unmanaged target types. Since every std target is a
	/// fieldless struct, a call passes only an address.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern std.rx* gse(std.sb* param0, long param1, std.ru* param2);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern int grs(std.ElementPointer* param0, std.ElementPointer* param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gqj(std.ry* param0, std.sb* param1);
	/// <summary>
	/// ghy and krv are overloaded by parameter type. ghy(5UL) binds the ulong form, and ghy(p) with
	/// a Record24T* p binds the pointer form. krv(0) binds krv(long), because an int literal
	/// converts to long but not to void*, while krv(null) binds krv(void*).
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void ghy(ulong param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void ghy(std.Record24T* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void ghv(ulong param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void* ksf(ulong param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krx(GalvaVio.RevitMappingEditorDll.RevitMappingEditorDll* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krv(long param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krv(void* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krq(JSON5Section* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krp(CfgParser* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krg();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void krf();
	/// <summary>
	/// kre is the only extern here that returns bool; the others return void, a pointer, an int or
	/// a ulong.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern bool kre();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gti(std.Record24E* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern ulong gss(std.ElementPointer* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gpj(std.IntBucket* param0);
	/// <summary>
	/// CRoomTypeMask and LightClassificators come from the RoomSplitter namespace imported at the
	/// top. To serve as pointer targets they must be unmanaged types.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gox(CRoomTypeMask* param0, uint param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gnb(std.Record24K* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gna(std.Record24W* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gmz(std.Record24I* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gmy(std.Record24G* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gmx(std.Record24J* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gmw(std.Record24F* param0);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gme(LightClassificators* param0);
	/// <summary>
	/// gkj and gkg pair a record pointer with a ulong, the same parameter shape as delete(void*,
	/// ulong).
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gkj(std.Record24T* param0, ulong param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gki();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gkg(std.Record24P* param0, ulong param1);
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gkf();
	[MethodImpl(MethodImplOptions.InternalCall)] internal static unsafe extern void gdg(std.ElementPointer* param0, std.ElementPointer* param1);
}
namespace f
{
	/// <summary>
	/// ThisModule is an empty class, a reference type, unlike the structs above.
	/// </summary>
	internal class ThisModule { }
}
