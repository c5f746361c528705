/*
 * Declares the ArrayUtils class, which has no members.
 */
namespace ZenveRix.Utils
{
    class ArrayUtils
    {
    }
}
