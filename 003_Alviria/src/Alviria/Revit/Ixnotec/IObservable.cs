/*
 * Subject contract that pairs with IObserver: observers are added or removed, and NotifyObservers
 * signals them.
 */
namespace Alviria.Revit.Ixnotec
{
    public interface IObservable
    {
        void AddObserver(IObserver o);
        void RemoveObserver(IObserver o);
        void NotifyObservers();
    }
}
