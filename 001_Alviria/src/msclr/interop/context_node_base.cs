/*
 * Base of the holder classes; _Needs_Context is a static flag that starts true.
 */
namespace msclr.interop;

internal class context_node_base
{
	public static bool _Needs_Context = true;
}
