/*
 * Tracks one stage of a progress run: a capped step counter, a name, an Id assigned by the
 * provider, and a stopwatch for its duration. Instances come only from the Create factories, which
 * bind the owning provider so that every counted step is reported to that provider's observers.
 */
using System;
using System.Diagnostics;

namespace Alviria.Revit.Utils
{
    public class IProgressStage
    {
        protected int _id;
        protected int _curr;
        protected int _total;
        protected System.String _name;
        protected IProgressProvider _parent;
        protected Stopwatch _watch;

        IProgressStage(IProgressProvider parent)
        {
            _id = -1;
            _curr = 0;
            // Default upper bound for the counter, kept when the Create overload without a total
            // is used.
            _total = 100;
            _name = string.Empty;
            _parent = null;
            _watch = null;

            _parent = parent;
        }

        public static IProgressStage Create(IProgressProvider parent, System.String stageName, int total)
        {
            var stage = new IProgressStage(parent);
            stage._name = stageName;
            stage._total = total;

            return stage;
        }

        public static IProgressStage Create(IProgressProvider parent, System.String stageName)
        {
            var stage = new IProgressStage(parent);
            stage._name = stageName;

            return stage;
        }

        public void Increment()
        {
            int temp = _curr;
            // The counter stops at _total, and further calls do nothing and notify no one. With a
            // total of 3 it reads 1, 2, 3 and then stays at 3. A total of 0 never counts.
            if (temp < _total)
            {
                _curr = temp + 1;
                _parent.NotifyObservers();
            }

            GC.KeepAlive(this);
        }

        public void Start()
        {
            // Each call replaces the stopwatch, so a restarted stage measures from zero again.
            _watch = Stopwatch.StartNew();

            GC.KeepAlive(this);
        }

        public void Stop()
        {
            _watch?.Stop();

            GC.KeepAlive(this);
        }

        public int Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int Current
        {
            get
            {
                return _curr;
            }
        }

        public int Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }

        public System.String Name
        {
            get
            {
                return _name;
            }
        }

        public int ElapsedMilliseconds
        {
            get
            {
                // Reads -1 before Start. After Stop the value stays fixed at the measured time,
                // and the long count is narrowed to int.
                var timespan = _watch?.ElapsedMilliseconds ?? -1;
                
                GC.KeepAlive(this);
                return (int)timespan;
            }
        }
    }
}
