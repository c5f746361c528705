/*
 * Runs a solver on a background task and then, on the caller's synchronization context, writes the
 * files the solver returned into a work directory. If requested, it also raises a Revit external
 * event asking the solver handler to save the received data. Execute passes the solver and a
 * CancellationTokenSource to both steps as one object array. RemoteCalculationAsync cancels that
 * source when the solver reports failure, and because the continuation was given the same token,
 * the saving step is then skipped. Execute needs a current SynchronizationContext, since
 * TaskScheduler.FromCurrentSynchronizationContext throws without one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Alviria.Revit.Solvers;
using Alviria.Revit.ExternalEvents;
using Alviria.Revit.ExternalEvents.Handlers;
using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Utils;

namespace Alviria.Revit.Services
{
    public class CalculationService : IServiceBase
    {
        /// <summary>
        /// Empty until SetWorkDirectory gets an existing folder. While empty, Path.Combine yields
        /// the bare file name, so files land relative to the process's current directory.
        /// </summary>
        private string _workDir;

        private bool _updateSessionData;

        public CalculationService()
        {
            _workDir = string.Empty;

            _updateSessionData = false;
        }

        public string GetWorkDirectory()
        {
            return _workDir;
        }

        public void SetWorkDirectory(string path)
        {
            // A path that does not exist is ignored silently and the previous directory is kept.
            if (Directory.Exists(path) == true)
            {
                _workDir = path;
            }
        }

        public void SetUpdateData(bool needUpdateSessionData)
        {
            _updateSessionData = needUpdateSessionData;
        }

        public void Execute(SolverBase solver)
        {
            CancellationTokenSource source = new CancellationTokenSource();

            // The array is the task's AsyncState: index 0 is the solver and index 1 the source.
            // Both methods below check this layout before using it.
            object[] args = new object[]
            {
                solver,
                source
            };

            // The continuation runs only if the token is still uncancelled when the first task
            // finishes. The first task itself completes normally after calling Cancel, so it is
            // the token passed to ContinueWith, not NotOnCanceled, that skips saving after a
            // failed solve.
            Task.Factory.StartNew(RemoteCalculationAsync, args, source.Token)
                .ContinueWith(SaveRecivedDataAsync, source.Token, 
                TaskContinuationOptions.NotOnCanceled, TaskScheduler.FromCurrentSynchronizationContext());

            GC.KeepAlive(this);
            return;
        }

        private void SaveRecivedDataAsync(Task task)
        {
            // An exception thrown by the solver's Execute ends up here. It is only written to
            // debug output, and nothing is saved or raised.
            if (task.IsFaulted == true)
            {
                AggregateException error = task.Exception;
                System.Diagnostics.Debug.WriteLine(error);
                return;
            }

            // ContinueWith hands over the antecedent task, whose AsyncState is the array built in
            // Execute.
            object args = task.AsyncState;
            if (args != null)
            {
                if (args.GetType() == typeof(object[]))
                {
                    object[] argsArr = (object[])args;
                    if (argsArr.Length >= 1)
                    {
                        if (Common.IsInstance(argsArr[0], typeof(SolverBase)) == true)
                        { 
                            // A solver that never filled its received list yields null, which is
                            // treated as no files.
                            LinkedList<RecivedFile> list = ((SolverBase)(argsArr[0])).GetRecivedFiles() ?? new LinkedList<RecivedFile>();
                            foreach (RecivedFile file in list)
                            {
                                string filename = file.Filename;
                                string outPath = Path.Combine(_workDir, filename);
                                // This skips names that resolve outside the work folder. For
                                // example, with _workDir "C:\work", the name "sub\a.txt" is
                                // written to C:\work\sub\a.txt, while "..\a.txt" resolves to
                                // C:\a.txt and is skipped.
                                if (IsInsideFolder(_workDir, outPath) == false)
                                {
                                    continue;
                                }
                                string folder = Path.GetDirectoryName(outPath);
                                if (Directory.Exists(folder) == false)
                                {
                                    Directory.CreateDirectory(folder);
                                }

                                // An existing file with the same name is overwritten.
                                File.WriteAllBytes(outPath, file.BinaryData);
                            }

                            if (_updateSessionData == true)
                            {
                                // If no SolverExternalEventHandler is registered, the request is
                                // dropped silently. Raise only queues the event; Revit runs the
                                // handler later.
                                SolverExternalEventHandler handler = ExternalEventService.Instance.GetEventHandler<SolverExternalEventHandler>();
                                if (handler != null)
                                {
                                    handler.Request.Make((int)SolverExternalEventHandler.RequestIds.SaveRecivedData, null);
                                    handler.Event.Raise();
                                }
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// The trailing separator stops a sibling such as "C:\work2" from matching the root
        /// "C:\work". The comparison ignores case, and the root path itself does not count as
        /// inside.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (root.EndsWith(Path.DirectorySeparatorChar.ToString()) == false)
            {
                root += Path.DirectorySeparatorChar;
            }

            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs on a thread-pool thread via Task.Factory.StartNew, so the solver's Execute must not
        /// touch UI objects directly.
        /// </summary>
        private void RemoteCalculationAsync(object args)
        {
            if (args != null)
            {
                if (args.GetType() == typeof(object[]))
                {
                    object[] argsArr = (object[])args;
                    if (argsArr.Length >= 2)
                    {
                        if (Common.IsInstance(argsArr[0], typeof(SolverBase)) == true)
                        {
                            bool success = ((SolverBase)(argsArr[0])).Execute();

                            // A false result is the only signal used to suppress saving; a state
                            // array of the wrong shape simply does nothing.
                            if (success == false)
                            {
                                if (Common.IsInstance(argsArr[1], typeof(CancellationTokenSource)) == true)
                                {
                                    ((CancellationTokenSource)argsArr[1]).Cancel();
                                }
                            }
                        }
                    }
                }
            }

            GC.KeepAlive(this);
            return;
        }
    }
}
