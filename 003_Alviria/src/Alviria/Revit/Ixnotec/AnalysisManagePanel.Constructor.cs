/*
 * Sets the panel's starting state: the background value to double.MinValue, the previous modeling,
 * case, value, second value and group indices to -1, and both previous view types to RVT_NONE. It
 * also creates the three empty lookup dictionaries.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Utils;
using Alviria.Revit.Dialogs;

namespace Alviria.Revit.Ixnotec
{
    public abstract partial class AnalysisManagePanel : IManagePanel
    {
        public AnalysisManagePanel() :
        base()
        {
            backgroundValue_ = double.MinValue;
            prevModeling_ = -1;
            prevCase_ = -1;
            prevValue_ = -1;
            prevValue2_ = -1;
            prevGroup_ = -1;
            prevViewType_ = ResultsViewType.RVT_NONE;
            prevViewType2_ = ResultsViewType.RVT_NONE;
            serversMap_ = new Dictionary<string, List<string>>();
            valueTypesMap_ = new Dictionary<string, int>();
            valueTypesMap2_ = new Dictionary<string, int>();
        }
    }
}
