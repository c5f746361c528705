/*
 * Holds one pending request id as an int that Make sets and Take consumes. Both use
 * Interlocked.Exchange, so each set or clear is atomic across threads, and zero means that no
 * request is pending.
 */
using System;
using System.Threading;

namespace ZenveRix.Ixnotec
{
    class Request
    {
        #region [=============== METHODS ===============]

        public RequestId Take()
        {
            // Swapping in 0 means each request is returned only once. For example, after Make(A)
            // then Make(B), the first Take returns B and the second returns (RequestId)0.
            var request = Interlocked.Exchange(ref m_Request, 0);
            GC.KeepAlive(this);

            return ((RequestId)request);
        }

        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_Request, (int)request);
        }
        #endregion // [---------- COMMON ----------]

        #region [=============== CONSTRUCTORS ===============]

        public Request()
        {
            m_Request = 0;
        }
        #endregion // [---------- CTORS ----------]

        #region [=============== FIELDS ===============]

        private int m_Request;

        #endregion // [---------- NON-PUBLIC ----------]
    }
}
