/*
 * Observer contract whose single Notify callback takes no arguments, so observers receive no data
 * through it.
 */
namespace Alviria.Revit.Ixnotec
{
    public interface IObserver
    {
        void Notify();
    }
}
