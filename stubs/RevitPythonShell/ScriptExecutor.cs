// Stand-in for the RevitPythonShell runtime: IRpsConfig and ScriptExecutor as the add-in calls them, on IronPython.
using System;
using System.Collections.Generic;
using IronPython.Hosting;
using Microsoft.Scripting;

namespace RevitPythonShell.RpsRuntime
{
    public interface IRpsConfig
    {
        IEnumerable<string> GetSearchPaths();
        IDictionary<string, string> GetVariables();
    }

    public class ScriptExecutor
    {
        private readonly IRpsConfig _config;
        private readonly object _revit;
        private readonly object _uiControlledApplication;

        // uiApplication: the host's UIApplication, uiControlledApplication: its UIControlledApplication (passed to the script as they are)
        public ScriptExecutor(IRpsConfig config, object uiApplication, object uiControlledApplication)
        {
            _config = config;
            _revit = uiApplication;
            _uiControlledApplication = uiControlledApplication;
            Message = string.Empty;
        }

        public string Message { get; private set; }

        // Runs the source with __revit__, __vars__, __file__, __message__, __result__ and every config variable in scope;
        // returns __result__ (0 by default), or -1 when the script raises.
        public int ExecuteScript(string source, string sourcePath)
        {
            try
            {
                var engine = Python.CreateEngine();
                var paths = engine.GetSearchPaths();
                foreach (string p in _config.GetSearchPaths()) paths.Add(p);
                string dir = System.IO.Path.GetDirectoryName(sourcePath);
                if (!string.IsNullOrEmpty(dir)) paths.Add(dir);
                engine.SetSearchPaths(paths);
                var scope = engine.CreateScope();
                var vars = new IronPython.Runtime.PythonDictionary();
                foreach (var kv in _config.GetVariables())
                {
                    vars[kv.Key] = kv.Value;
                    scope.SetVariable(kv.Key, kv.Value);
                }
                scope.SetVariable("__vars__", vars);
                scope.SetVariable("__revit__", _revit);
                scope.SetVariable("__uicontrolledapplication__", _uiControlledApplication);
                scope.SetVariable("__file__", sourcePath);
                scope.SetVariable("__message__", string.Empty);
                scope.SetVariable("__result__", 0);
                engine.CreateScriptSourceFromString(source, sourcePath, SourceCodeKind.File).Execute(scope);
                Message = Convert.ToString(scope.GetVariable<object>("__message__"));
                return Convert.ToInt32(scope.GetVariable<object>("__result__"));
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                return -1;
            }
        }
    }
}
