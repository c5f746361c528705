/*
 * Declares an abstract base for solvers reached over a network. It re-declares SolverBase's
 * availability check, run entry point and session steps as abstract, so every concrete remote
 * solver must supply each of them.
 */
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alviria.Revit.Ixnotec.Debug;

namespace Alviria.Revit.Solvers
{
    public abstract class RemoteSolver : SolverBase
    {
        public RemoteSolver() { }

        public abstract override bool IsAvail(); // Server ping           
        public abstract override bool Execute();
        protected abstract override bool CreateSession();
        protected abstract override bool CloseSession();
        protected abstract override bool CheckError(int code);
        protected abstract override bool SimplexRequest();
        protected abstract override bool StartRequest();
        protected abstract override bool SendData();
    }
}
