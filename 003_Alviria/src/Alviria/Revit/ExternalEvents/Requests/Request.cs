/*
 * Holds one pending request code and its sender, swapped atomically so one thread can post work
 * and another can collect it; -1 means no request is pending.
 */
using System;
using System.Threading;

namespace Alviria.Revit.ExternalEvents.Requests
{
    public class Request
    {
        private int m_Request;
        private object m_Sender;
        public int Take()
        {
            // Reading resets the code to -1, so each posted request is returned at most once; a
            // second Take gives -1.
            var result = Interlocked.Exchange(ref this.m_Request, -1);
            GC.KeepAlive(this);
            return result;
        }
        public object TakeSender()
        {
            var result = Interlocked.Exchange(ref m_Sender, null);
            GC.KeepAlive(this);
            return result;
        }
        public void Make(int request, object sender)
        {
            Interlocked.Exchange(ref m_Sender, sender);
            Interlocked.Exchange(ref this.m_Request, request);
            GC.KeepAlive(this);
        }
        public void Make(int request)
        {
            Make(request, null);
        }
        public Request()
        {
            m_Request = -1;
            m_Sender = null;
        }
    }
}
