/*
 * Abstract base for Revit external event handlers. Subclasses implement Execute, which Revit calls
 * when the linked ExternalEvent is raised, and reach the shared Request and Event through the
 * read-only properties. All three fields start empty or null until a subclass sets them.
 */
using System;
using Autodesk.Revit.UI;
using Alviria.Revit.ExternalEvents.Requests;

namespace Alviria.Revit.ExternalEvents.Handlers
{
    public abstract class IExternalEventHandlerBase : IExternalEventHandler
    {
        protected string _name;
        protected Request _request;
        protected ExternalEvent _event;

        public abstract void Execute(UIApplication uiapp);

        public Request Request { get => _request; }
        public ExternalEvent Event { get => _event; }
        
        public virtual string GetName()
        {
            return _name;
        }
        protected void NotImplementedMessage()
        {
            System.Windows.MessageBox.Show(string.Format("[{0}]: {1}", "ENI100","Not implemented yet."));
            System.GC.KeepAlive(this);
        }

        public IExternalEventHandlerBase()
        {
            _name = string.Empty;
            _request = null;
            _event = null;
        }
    }
}
