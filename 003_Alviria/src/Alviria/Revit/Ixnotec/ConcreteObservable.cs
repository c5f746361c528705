using System.Collections.Generic;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Keeps the observers in the order they were added and notifies each of them.
    /// </summary>
    public class ConcreteObservable : IObservable
    {
        private readonly List<IObserver> _observers = new List<IObserver>();

        public List<IObserver> Observers => _observers;

        public void AddObserver(IObserver o)
        {
            if (o != null && !_observers.Contains(o))
                _observers.Add(o);
        }

        public void RemoveObserver(IObserver o)
        {
            _observers.Remove(o);
        }

        public void NotifyObservers()
        {
            foreach (IObserver o in _observers.ToArray())
                o.Notify();
        }
    }
}
