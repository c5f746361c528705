/*
 * Keeps one process-wide registry of external-event handlers, built when the static instance is
 * first initialised. The private constructor fills a linked list with six handler instances in a
 * fixed order. Callers reach the registry through Instance and look a handler up by its exact
 * runtime type with GetEventHandler. Because the registry is built from a static initializer, an
 * exception in any handler constructor surfaces as a TypeInitializationException on first access.
 */
using System;
using System.Collections.Generic;
using Alviria.Revit.ExternalEvents.Handlers;

namespace Alviria.Revit.ExternalEvents.Services
{
    public class ExternalEventService
    {
        #region [=============== UPDATERS ===============]

        private readonly static ExternalEventService _instance = new ExternalEventService();

        /// <summary>
        /// The copy constructor throws unconditionally, so no second registry can be built from an
        /// existing one.
        /// </summary>
        private ExternalEventService(ExternalEventService pSrc)
        {
            _emptyHandler = null;
            _eventHandlers = null;
            throw new InvalidOperationException("singleton cannot be copy-constructed");
        }

        private ExternalEventService()
        {
            _emptyHandler = null;
            _eventHandlers = null;
            RegisterExternalEventHandlers();
        }

        /// <summary>
        /// The list order is the search order, so if two handlers had the same type the first one
        /// registered would be returned.
        /// </summary>
        private void RegisterExternalEventHandlers()
        {
            _eventHandlers = new LinkedList<IExternalEventHandlerBase>();
            _eventHandlers.AddLast(new ExportExternalEventHandler());
            _eventHandlers.AddLast(new PreprocessorExternalEventHandler());
            _eventHandlers.AddLast(new SolverExternalEventHandler());
            _eventHandlers.AddLast(new ResultsDisplayExternalEventHandler());
            _eventHandlers.AddLast(new DockableManagePaneRequestHandler());
            _eventHandlers.AddLast(new ModelCreationExternalEventHandler());

            GC.KeepAlive(this);
        }

        #endregion // [---------- COMMON ----------]

        #region [=============== METHODS ===============]

        /// <summary>
        /// Matching compares exact runtime types, so a base type never matches. For example,
        /// GetEventHandler&lt;IExternalEventHandlerBase&gt;() gets no match from the six registered
        /// handlers.
        /// </summary>
        public T GetEventHandler<T>() where T : class
        {
            if (_eventHandlers != null)
            {
                foreach (var handler in _eventHandlers)
                {
                    if (null != handler)
                    {
                        var type = typeof(T);
                        if (handler.GetType() == type)
                        {
                            GC.KeepAlive(this);
                            // The cast goes through object because T has no compile-time relation
                            // to the handler interface.
                            return (T)(object)handler;
                        }
                    }
                }
            }

            // _emptyHandler is never assigned a value other than null, so a failed lookup returns
            // null and callers must check for it.
            return (T)(object)_emptyHandler;
        }

        #endregion // [---------- COMMON ----------]

        #region [=============== PROPERTIES ===============]

        public static ExternalEventService Instance
        {
            get { return _instance; }
        }

        #endregion // [---------- COMMON ----------]
        #region [=============== FIELDS ===============]

        private IExternalEventHandlerBase _emptyHandler;
        private LinkedList<IExternalEventHandlerBase> _eventHandlers;

        #endregion // [---------- NON-PUBLIC ----------]
    }
}
