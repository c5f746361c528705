/*
 * Solver kinds: ST_UNDEF, which is 0 and the default, then ST_LOCAL and ST_REMOTE_HTTP.
 */
namespace Alviria.Revit.Solvers
{
    public enum SolverType
    {
        ST_UNDEF = 0,
        ST_LOCAL,
        ST_REMOTE_HTTP
    }
}
