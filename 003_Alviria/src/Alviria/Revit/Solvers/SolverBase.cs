/*
 * Serves as the abstract base for solvers that run a remote task. It holds the connection and task
 * settings that callers supply through setters, files to send, files received, log providers,
 * key/value pairs and an optional progress holder. Subclasses implement Execute and the session
 * and request steps. CalculationService calls Execute on a background thread and afterwards reads
 * GetRecivedFiles to write the results out. Every setter just stores its value, so all of them
 * must be called before Execute for the values to count.
 */
using System;
using System.Collections.Generic;
using Alviria.Revit.Ixnotec;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Alviria.Revit.Ixnotec.Debug;

namespace Alviria.Revit.Solvers
{
    public abstract class SolverBase
    {
        protected string address_;
        protected string username_;

        protected string taskId_;
        protected string taskCode_;
        protected string handlerCode_;

        protected string sentFilename_;
        protected byte[] sentBytes_;

        protected string reciveType_;

        protected string sessionId_;
        protected string logFilename_;

        /// <summary>
        /// Both lists are null until first used. AppendSentFile creates the sent list, and the
        /// received list is left for subclasses to fill.
        /// </summary>
        protected LinkedList<RecivedFile> sentData_;
        protected LinkedList<RecivedFile> recivedData_;

        protected LinkedList<ILogProvider> logProviders_;

        protected Dictionary<string, string> _keys;
        /// <summary>
        /// Execute runs on a thread-pool thread under CalculationService, so updates through this
        /// holder need its Async setters.
        /// </summary>
        protected ProgressControlsHolder _progressProvider;

        protected SolverType type_;

        protected int trackDelay_;

        public SolverType Type
        {
            get { return type_; }
            protected set { type_ = value; }
        }

        public SolverBase()
        {
            this.address_ = string.Empty;
            this.username_ = string.Empty;

            this.taskId_ = string.Empty;
            this.taskCode_ = string.Empty;
            this.handlerCode_ = string.Empty;

            this.sentFilename_ = string.Empty;
            this.sentBytes_ = null;

            this.reciveType_ = string.Empty;

            this.sessionId_ = string.Empty;
            this.logFilename_ = string.Empty;

            this.sentData_ = null;
            this.recivedData_ = null;

            logProviders_ = new LinkedList<ILogProvider>();

            _keys = new Dictionary<string, string>();
            _progressProvider = null;

            type_ = SolverType.ST_UNDEF;

            trackDelay_ = 500;
        }

        public abstract bool IsAvail();

        /// <summary>
        /// Returning false makes CalculationService cancel and skip writing received files.
        /// </summary>
        public abstract bool Execute();

        protected abstract bool CreateSession();
        protected abstract bool CloseSession();
        protected abstract bool CheckError(int code);
        protected abstract bool SimplexRequest();
        protected abstract bool StartRequest();
        protected abstract bool SendData();

        public void AddLogProvider(ILogProvider provider)
        {
            // Duplicates are not checked, so a provider added twice prints every message twice.
            logProviders_.AddLast(provider);

            GC.KeepAlive(this);
            return;
        }

        public void SetProgressProvider(ProgressControlsHolder provider)
        {
            _progressProvider = provider;
        }

        public void AppendSentFile(RecivedFile file)
        {
            if (sentData_ == null)
            {
                sentData_ = new LinkedList<RecivedFile>();
            }

            sentData_.AddLast(file);

            GC.KeepAlive(this);
            return;
        }

        public void SetAddress(string address)
        {
            this.address_ = address;
        }

        public void SetUser(string username)
        {
            this.username_ = username;
        }

        public void SetTaskId(string taskId)
        {
            this.taskId_ = taskId;
        }

        public void SetTaskCode(string taskCode)
        {
            this.taskCode_ = taskCode;
        }

        /// <summary>
        /// The code must contain exactly one '-'. For example, "ABC-42" sets the handler code to
        /// "ABC" and the task code to "42", overriding any earlier SetTaskCode. "ABC" or "A-B-C"
        /// leave both unchanged, and a null argument throws.
        /// </summary>
        public void SetHandlerCode(string handlerCode)
        {
            string[] parts = handlerCode.Split(new char[] { '-' });
            if (parts.Length == 2)
            {
                handlerCode_ = parts[0];
                taskCode_ = parts[1];
            }
        }

        public void SetSentFilename(string sentFilename)
        {
            this.sentFilename_ = sentFilename;
        }

        public void SetSentBytes(byte[] sentBytes)
        {
            this.sentBytes_ = sentBytes;
        }

        public void SetReciveType(string reciveType)
        {
            this.reciveType_ = reciveType;
        }

        public void SetLogFilename(string logFilename)
        {
            this.logFilename_ = logFilename;
        }

        /// <summary>
        /// SetKey inserts a new key or overwrites an existing one; a null key throws from the
        /// Dictionary.
        /// </summary>
        public void SetKey(string key, string value)
        {
            if (_keys.ContainsKey(key))
            {
                _keys[key] = value;
            }
            else
            {
                _keys.Add(key, value);
            }

            GC.KeepAlive(this);
            return;
        }

        public LinkedList<RecivedFile> GetRecivedFiles()
        {
            // This may be null if no files were received; CalculationService treats null as an
            // empty list.
            return recivedData_;
        }

        public LinkedList<RecivedFile> GetSentFiles()
        {
            return sentData_;
        }

        /// <summary>
        /// Log sends the message to every provider in the order they were added; with no providers
        /// it does nothing.
        /// </summary>
        protected virtual void Log(string message)
        {
            foreach (ILogProvider provider in logProviders_)
            {
                provider.Print(message);
            }

            GC.KeepAlive(this);
            return;
        }
    }
}
