/*
 * Runs model requests inside Revit's external-event context. The constructor creates a request
 * holder and registers this handler with ExternalEvent.Create, so Revit later calls Execute on it.
 * Execute takes the pending request id and sends it to CreateModel or UpdateModel. Unknown ids and
 * thrown exceptions are shown in a message box and do not propagate into Revit.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Alviria.Revit.ExternalEvents.Requests;

namespace Alviria.Revit.ExternalEvents.Handlers
{
    public partial class ModelCreationExternalEventHandler : IExternalEventHandlerBase
    {
        #region [=============== ENUMERATORS ===============]

        /// <summary>
        /// Values are cast to int in Execute so they can be compared with the id that Take returns.
        /// </summary>
        public enum RequestIds
        {
            CreateModel = 5000,
            UpdateModel = 5001,
        }

        #endregion

        #region [=============== METHODS ===============]

        public ModelCreationExternalEventHandler()
        {
            _name = "Model creation handler";

            _request = new Request();
            _event = ExternalEvent.Create(this);
        }

        public override void Execute(UIApplication uiapp)
        {
            // With no active document the request is not taken, and nothing else runs.
            if (uiapp.ActiveUIDocument != null && uiapp.ActiveUIDocument.Document != null)
            {
                try
                {
                    var requestId = _request.Take();

                    switch (requestId)
                    {
                        case (int)RequestIds.CreateModel:
                        {
                            CreateModel(uiapp);
                            break;
                        }
                        case (int)RequestIds.UpdateModel:
                        {
                            UpdateModel(uiapp);
                            break;
                        }
                        default:
                        {
                            var strError = string.Format("{0}:\r\n{1}", "EUR001", "Unknown request");
                            MessageBox.Show(strError);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message and stack trace are shown here, so a failure in either operation
                    // does not escape Execute.
                    var strStackTrace = ex.StackTrace;
                    var strError = ex.Message;

                    MessageBox.Show(string.Format("{0}:\r\n{1}", strError, strStackTrace));
                }

                // Keeps this handler reachable until Execute has finished.
                GC.KeepAlive(this);
            }
            else
            {
                GC.KeepAlive(this);
            }
        }

        #endregion
    }
}
