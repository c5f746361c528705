/*
 * Declares an empty public class with no fields or methods.
 */
namespace bellaVo
{
    public class Class1
    {
    }
}
