/*
 * Runs the preprocessing Python script chosen in the preprocessor panel when its external event
 * fires. Execute takes the pending request id and, for RunPreprocessorScript, finds the script
 * under the configured preprocessor folder. The script is run with the panel's XML keys, and the
 * panel log is then replaced by the executor's message. Any exception ends in a message box.
 */
using System;
using System.Linq;
using System.IO;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using System.Windows.Forms;

using Alviria.Revit.ExternalEvents.Services;
using Alviria.Revit.Ixnotec;

using ZenveRix.Ixnotec;

namespace Alviria.Revit.ExternalEvents.Handlers
{
    public class PreprocessorExternalEventHandler : IExternalEventHandlerBase
    {

        /// <summary>
        /// The single id starts at 2000, outside the export handler's 1000 range.
        /// </summary>
        public enum RequestIds { RunPreprocessorScript = 2000 };

        //---------------------------------------------------------------
        public PreprocessorExternalEventHandler() : base()
        {
            _name = "Preprocessor handler";
            _request = new Requests.Request();
            _event = ExternalEvent.Create(this);
        }
        //---------------------------------------------------------------
        public override void Execute(UIApplication uiapp)
        {
            if (uiapp.ActiveUIDocument != null && uiapp.ActiveUIDocument.Document != null)
            {
                try
                {
                    // 2000 is the only id handled; any other value shows the unknown-request
                    // message.
                    switch (_request.Take())
                    {
                        case (int)RequestIds.RunPreprocessorScript: RunPreprocessorScript(uiapp); break;
                        default:
                            MessageBox.Show(String.Format("{0}:\r\n{1}", "EUR001", "Unknown request"));
                            break;
                    }
                }
                catch (Exception e)
                {
                    String caption;
                    String msg = e.StackTrace;
                    caption = e.Message;
                    MessageBox.Show(String.Format("{0}:\r\n{1}", caption, msg));
                }
                GC.KeepAlive(this);
            }
            else
                GC.KeepAlive(this);
        }
        //---------------------------------------------------------------
        private void RunPreprocessorScript(UIApplication uiapp)
        {
            PreprocessorManagePanel manPanel = ManagePanelHolder.Instance.Preprocessor;
            // The task name from the panel is joined to this folder. If the folder or the
            // resulting file does not exist, nothing runs and the log is left as it was.
            String basedir = MainCfg.Instance.PreprocessorFolder;
            if (Directory.Exists(basedir))
            {
                String task = Path.Combine(basedir, manPanel.GetTask());
                if (File.Exists(task))
                {
                    PythonScriptExecutor exec = new PythonScriptExecutor();
                    String xmlKeys = manPanel.GetKeys();
                    exec.Execute(uiapp, Plugin_Ixnotec.ControlledApplication, task, xmlKeys);
                    
                    // The log is cleared only after the script returns, so it then holds just this
                    // run's message.
                    manPanel.GetLogControlsHolder().Clear();
                    String message = exec.GetMessage();
                    manPanel.GetLogControlsHolder().Print(message);
                }
            }
            GC.KeepAlive(this);
        }
        //---------------------------------------------------------------        
    }
}
