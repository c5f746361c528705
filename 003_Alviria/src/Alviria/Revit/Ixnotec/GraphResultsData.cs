/*
 * Base for results built from the link schedule. Elements come from the schedule's link items, and
 * value points come from their path regions as scalar series. Subclasses decide how CreateData
 * writes them out.
 */
using System.Collections.Generic;
using System.Collections;

using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using IVList = System.Collections.Generic.IList<Autodesk.Revit.DB.XYZ>;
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
            // Returns -1 without a model and -8 without a link schedule for this modeling and case
            // number. Items whose object has no linked DirectShape are skipped. Elements are
            // appended, so a second call adds duplicates.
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

        // рёбра графа: области пути каждой связи, которые есть в схеме областей
        protected int CreateDomainEdges()
        {
            // Returns -5 when no region schedule exists. The model must already be set, because it
            // isn't checked here.
            PathRegScheldue regions = pyrotextModel_.GetPathRegScheldue(ModelingNumber, CaseNumber);
            if (regions == null) return -5;
            foreach (ResultsDataElement element in ElementsMap)
            {
                element.pathRegs_.RemoveAll(num => !regions.Items.ContainsKey(num));
            }
            return 0;
        }

        protected override int CreateDomainPoints()
        {
            // false sends the series to pointsMap_, not to vectorsMap_.
            return CreatePathRegionValues(ValueTypeCode, false);
        }
    }
}
