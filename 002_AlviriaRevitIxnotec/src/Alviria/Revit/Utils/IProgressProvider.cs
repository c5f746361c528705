/*
 * Runs an ordered list of named stages. Stages are registered first; Start selects the first one,
 * Next moves forward one stage at a time, and Stop ends the run. Each stage keeps its own
 * stopwatch and counter and calls back into this provider, so stage increments, stage changes and
 * queued log lines all reach the registered observers through NotifyObservers. The shared state is
 * the current stage index, where -1 means no run is active, and every query about the current
 * stage is checked against it.
 */
using System;
using System.Collections.Generic;
using Alviria.Revit.Ixnotec;

namespace Alviria.Revit.Utils
{
    public class IProgressProvider : IObservable
    {
        /// <summary>
        /// Index into _stages of the active stage, or -1 before Start and after Stop.
        /// </summary>
        protected int _currentStageId;
        protected int _total;
        protected int _curr;
        protected List<IProgressStage> _stages;
        protected Queue<string> _messages;
        protected List<IObserver> _observers;

        public IProgressProvider()
        {
            _currentStageId = -1;
            _total = 0;
            _curr = 0;
            _stages = null;
            _messages = null;
            _observers = null;

            _stages = new System.Collections.Generic.List<IProgressStage>();
            _observers = new System.Collections.Generic.List<IObserver>();
            _messages = new System.Collections.Generic.Queue<string>();
        }

        public void Start()
        {
            // Start does not notify observers; only Next, log messages and stage increments do. If
            // no stage is registered, the index becomes 0 but CurrentStage still returns null.
            _currentStageId = 0;

            var curr_stage = CurrentStage();
            curr_stage?.Start();

            GC.KeepAlive(this);
        }

        public bool Next()
        {
            // Returns false without any change when no run is active or the current stage is
            // already the last one. For example, with three stages Next succeeds at indices 0 and
            // 1 and fails at 2.
            if (_currentStageId >= 0)
            {
                int stageMaxNum = _stages.Count - 1;
                if (_currentStageId < stageMaxNum)
                {
                    // 現在のステージ計測終了
                    var prev_stage = CurrentStage();
                    prev_stage?.Stop();

                    // 次のステージへ
                    _currentStageId++;

                    // 次のステージ計測開始
                    var curr_stage = CurrentStage();
                    curr_stage?.Start();

                    // 状態が変わったので通知
                    NotifyObservers();


                    return true;
                }
            }

            return false;
        }

        public void Stop()
        {
            var curr_stage = CurrentStage();
            curr_stage?.Stop();

            // Resets to the inactive state, so Current reads 0 and Next returns false until Start
            // is called again.
            _currentStageId = -1;
        }

        public IProgressStage CurrentStage()
        {
            if (_currentStageId >= 0 && _currentStageId < _stages.Count)
            {
                var stage = _stages[_currentStageId];

                GC.KeepAlive(this);
                return stage;
            }

            GC.KeepAlive(this);
            return null;
        }

        public void AddStage(System.String stageName, int total)
        {
            // The stage gets this provider as its parent so its Increment can notify observers,
            // and its Id is its position in the list.
            var stage = IProgressStage.Create(this, stageName, total);
            stage.Id = _stages.Count;
            _stages.Add(stage);

            _total += total;
        }

        public void AddStage(System.String stageName)
        {
            AddStage(stageName, 0);
        }

        public void AddStage(IProgressStage stage)
        {
            // A stage passed in keeps whatever parent it was created with, and its total is not
            // added to _total as it is in the name overloads.
            stage.Id = _stages.Count;
            _stages.Add(stage);

            GC.KeepAlive(this);
        }

        public IProgressStage GetStage(System.String name)
        {
            foreach (var curr_stage in _stages)
            {
                // Uses ordinal comparison and returns the first match, or null when no stage has
                // that name.
                if (string.Equals(curr_stage.Name, name))
                {
                    GC.KeepAlive(this);
                    return curr_stage;
                }
            }

            return null;
        }

        public IReadOnlyList<IProgressStage> GetStages()
        {
            return _stages;
        }

        public void AddLogMessage(string messageString)
        {
            // Each entry is stamped with local time in the current culture's default format and
            // ends in CRLF. GetMessages hands out the live queue, so readers dequeue what they
            // have shown.
            string message = $"[{System.DateTime.Now}] {messageString}\r\n";
            _messages.Enqueue(message);

            NotifyObservers();
        }

        public Queue<string> GetMessages()
        {
            return _messages;
        }

        public int Current
        {
            get
            {
                // One-based stage number: index 0 reads as 1, and the inactive -1 reads as 0.
                return _currentStageId + 1;
            }
        }

        public int Total
        {
            get
            {
                // Reports the number of registered stages, on the same scale as Current.
                var temp = _stages.Count;

                GC.KeepAlive(this);
                return temp;
            }
        }

        public IReadOnlyList<IObserver> Observers
        {
            get
            {
                return _observers;
            }
        }

        public virtual void AddObserver(IObserver o)
        {
            _observers.Add(o);

            GC.KeepAlive(this);
        }

        public virtual void RemoveObserver(IObserver o)
        {
            _observers.Remove(o);

            GC.KeepAlive(this);
        }

        public virtual void NotifyObservers()
        {
            // Observers must not add or remove observers inside Notify, because changing a List
            // during foreach throws InvalidOperationException.
            foreach (var curr_observer in _observers)
            {
                curr_observer.Notify();
            }

            GC.KeepAlive(this);
        }
    }
}
