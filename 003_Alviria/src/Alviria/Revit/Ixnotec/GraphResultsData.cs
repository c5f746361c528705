using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using IVList = System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ>;
using HL = System.Collections.Generic.HashSet<SIxnotec.xcSIxnotecPointAndDouble>;
using DHL = System.Collections.Generic.Dictionary<SIxnotec.xcSIxnotecPointAndDouble, System.Collections.Generic.HashSet<SIxnotec.xcSIxnotecPointAndDouble>>;
using PHL = System.Collections.Generic.List<System.Collections.Generic.HashSet<SIxnotec.xcSIxnotecPointAndDouble>>;
using Alviria.Revit.Services;

namespace Alviria.Revit.Ixnotec
{
    public abstract partial class GraphResultsData : ResultsData
    {
        // запись из PyrotextModel в ResultsPoints
        // помещение точек в графическую модель
        public abstract override int CreateData();
        // заполнения списка ResultsDataElements
        public override int CreateElementsMap()
        {
            if (pyrotextModel_ == null) return -1;
            PLinkScheldue pLinkScheldule = pyrotextModel_.GetPLinkScheldue(ModelingNumber, CaseNumber);
            if (pLinkScheldule == null)
            {
                return -8;
            }
            foreach (KeyValuePair<int, PLinkItem> keyValue in pLinkScheldule.Items)
            {
                ResultsDataElement element = CreateResultsDataElement(keyValue.Value);
                if (element != null)
                {
                    ElementsMap.AddLast(element);
                }
            }
            return 0;
        }
    }
}
