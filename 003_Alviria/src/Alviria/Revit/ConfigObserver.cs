/*
 * Relays configuration change notifications to a calculation panel. Notify acts only when the
 * stored parent's exact type is CalculationManagePanel, and then has it run UpdateCalcParams
 * through InvokeMethod; any other parent is ignored.
 */
using System;
using Alviria.Revit.Ixnotec;

namespace Alviria.Revit
{
    internal class ConfigObserver : IObserver
    {
        private object _parent;

        public ConfigObserver(object parent)
        {
            _parent = parent;
        }

        public virtual void Notify()
        {
            if (_parent != null && _parent.GetType() == typeof(CalculationManagePanel))
            {
                var panel = (CalculationManagePanel)_parent;
                panel.InvokeMethod(new Action(panel.UpdateCalcParams), new object[0]);
            }
            GC.KeepAlive(this);
        }
    }
}
