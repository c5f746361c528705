/*
 * Runs a Python script file through RevitPythonShell and translates the script's integer result
 * into a Revit command result. It passes the script one string variable named keys.
 * RevitPythonShellScriptConfig gives the runtime that variable and an empty list of search paths.
 * PythonScriptExecutor fills the config, reads the file text, runs it and keeps the runtime's
 * message for GetMessage.
 */
namespace Alviria.Revit.Ixnotec
{
  using System;
  using Autodesk.Revit.UI;

  using RevitPythonShell.RpsRuntime;

  // Класс для конфигурации RevitPythonShell
  class RevitPythonShellScriptConfig : IRpsConfig
  {
    System.Collections.Generic.Dictionary<string, string> dict_ = new System.Collections.Generic.Dictionary<string, string>();
    public RevitPythonShellScriptConfig()
    {

    }

    /// <summary>
    /// A repeated name overwrites the earlier value instead of throwing as Dictionary.Add would.
    /// </summary>
    public void AddVar(string name, string value)
    {
      if (!dict_.ContainsKey(name))
      {
        dict_.Add(name, value);
      }
      else
      {
        dict_[name] = value;
      }

      GC.KeepAlive(this);
    }

    public System.Collections.Generic.IEnumerable<string> GetSearchPaths()
    {
      return new System.Collections.Generic.List<string>();
    }

    /// <summary>
    /// Returns the live dictionary, so variables added later are visible through it.
    /// </summary>
    public System.Collections.Generic.IDictionary<string, string> GetVariables()
    {
      return dict_;
    }
  } // RevitPythonShellScriptConfig

  public class PythonScriptExecutor
  {
    string message_ = string.Empty;

    public PythonScriptExecutor()
    {
    }

    public string GetMessage()
    {
      return message_;
    }

    /// <summary>
    /// Returns Failed at once if the file is missing. Result codes map -1 to Failed, 0 to Succeeded
    /// and 1 to Cancelled, and any other value also gives Succeeded. GetMessage holds the runtime
    /// message only after this has run.
    /// </summary>
    public Autodesk.Revit.UI.Result Execute(UIApplication uiapp, UIControlledApplication uicapp, string scriptPath, string keys)
    {
      bool bExec = false;
      if (System.IO.File.Exists(scriptPath))
      {
        bExec = true;
      }

      if (!bExec)
      {
        return Autodesk.Revit.UI.Result.Failed;
      }

      RevitPythonShellScriptConfig config = new RevitPythonShellScriptConfig();
      config.AddVar("keys", keys);

      ScriptExecutor exe = new ScriptExecutor(config, uiapp, uicapp);

      // Выполняем скрипт
      string scriptBody = System.IO.File.ReadAllText(scriptPath);

      int result = exe.ExecuteScript(scriptBody, scriptPath);

      message_ = exe.Message;

      switch (result)
      {
        case -1:
          {
            GC.KeepAlive(this);
            return Autodesk.Revit.UI.Result.Failed;
          }
        case 0:
          {
            GC.KeepAlive(this);
            return Autodesk.Revit.UI.Result.Succeeded;
          }
        case 1:
          {
            GC.KeepAlive(this);
            return Autodesk.Revit.UI.Result.Cancelled;
          }
      }

      GC.KeepAlive(this);

      return Autodesk.Revit.UI.Result.Succeeded;
    }
  } // PythonScriptExecutor
}
