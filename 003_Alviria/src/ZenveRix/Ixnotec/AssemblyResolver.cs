/*
 * Subscribes to the current AppDomain's AssemblyResolve event when constructed. Its handler
 * returns null for every request, so it never supplies an assembly.
 */
using System;
using System.Reflection;

namespace ZenveRix.Ixnotec
{
    class AssemblyResolver
    {
        #region [=============== UPDATERS ===============]

        public AssemblyResolver()
        {
            COMMON_UTILS_LIBRARY_ASSEMBLY_FILENAME = "alviriaRevitPlugins-CommonUtils";
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // The delegate holds a reference to this instance, so the AppDomain keeps it alive
            // while it stays subscribed.
            currentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolve);
            GC.KeepAlive(this);
        }

        #endregion // [---------- COMMON ----------]

        #region [=============== METHODS ===============]

        public Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            return (null);
        }

        #endregion // [---------- COMMON ----------]

        #region [=============== DATA ===============]

        private string COMMON_UTILS_LIBRARY_ASSEMBLY_FILENAME;

        #endregion // [---------- NON-PUBLIC ----------]
    }
}
