/*
 * Runs the engine locally through a native service handler held as an unmanaged pointer. The
 * solver counts as available when address_ names an existing file. CloseSession resets the handler
 * between runs, while Cleanup disposes and frees it; Cleanup is reached through Dispose. The
 * pointer starts as null, and the code treats null as meaning there is nothing to release.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Alviria.Revit.Ixnotec.Debug;

namespace Alviria.Revit.Solvers
{
    public class LocalSolver : SolverBase, IDisposable
    {
        unsafe private CServerExecAPI.CHandler* _handler;

        public LocalSolver()
        {
            unsafe
            {
                _handler = null;
            }
            type_ = SolverType.ST_LOCAL;
            this._keys = new Dictionary<string, string>();
        }

        private void Cleanup()
        {
            unsafe
            {                            
                if (_handler != null)
                {
                    // The pointer is copied so the field can be set to null after the native
                    // memory is freed, which makes any later Cleanup call a no-op instead of a
                    // second free.
                    var handler = _handler;
                    Module1.DisposeServerHandler(handler);
                    Module1.delete((void*)handler, 104ul);
                    _handler = null;
                }
            }                
        }

        public override bool IsAvail()
        {
            return File.Exists(address_);
        }

        protected override bool CloseSession()
        {
            unsafe
            {
                Module1.ResetServerHandler(_handler);
            }
            return true;
        }

        /// <summary>
        /// Any nonzero engine return code is logged and reported as failure; only zero counts as
        /// success.
        /// </summary>
        protected override bool CheckError(int code)
        {
            if (code != 0)
            {
                this.Log($"Error: code {code}");
                return false;
            }
            return true;
        }

        /**************************************** IDisposable implementation ***********************************/

        protected virtual void Dispose(bool disposing)
        {            
            // Only the explicit Dispose path releases the native handler; a call with disposing
            // false frees nothing.
            if (disposing)
            {
                // Освобождения подресурсов
                Cleanup();
            }
        }

        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /*******************************************************************************************************/
    }
}
