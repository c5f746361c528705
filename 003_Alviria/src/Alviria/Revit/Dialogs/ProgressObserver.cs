/*
 * Forwards progress notifications to the dialog. Notify posts UpdateProgress onto the dialog's UI
 * thread with BeginInvoke, so the notifier neither touches controls directly nor waits for the
 * repaint.
 */
using Alviria.Revit.Utils;
using System;
namespace Alviria.Revit.Dialogs
{
    /* Наблюдатель для реализации паттерна Наблюдатель
     * Обновляет ProgressBar по отпралеию события.
     * */
    public class ProgressObserver : Alviria.Revit.Ixnotec.IObserver
    {
        private ModelCreationProgressDialog _parent;

        public ProgressObserver( ModelCreationProgressDialog dialog )
        {
            _parent = null;

            _parent = dialog;
        }

        public virtual void Notify()
        {

            ModelCreationProgressDialog dialog = _parent;
            Action updateProgress = new Action(dialog.UpdateProgress);
            dialog.BeginInvoke(updateProgress);
            GC.KeepAlive(this);
        }
    }
}
