using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Экспортируемые в ЭКО объекты, отвечающие за экранирование 
    /// объекта от смежных зданий.
    /// 
    /// Используются для экранирования выделенного объекта зданиями,
    /// которые ему непосредственно не смежны. Для смежных - см. AnalyticalCommonObject
    /// </summary>
    public class MassesAnalyticalModelExternalShellObject : AnalyticalExternallShellObject
    {
        // для объектов, смоделированных в Revit
        public MassesAnalyticalModelExternalShellObject(Element parentElement, MassesAnalyticalModel owner, HashSet<Reference> references)
            : base(parentElement, owner, references)
        {
            // нет доп. параметров
        }

        // Конструктор для объектов, созданных в Revit по данным из ЭКО
        public MassesAnalyticalModelExternalShellObject(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры устанавливаются в SetParameters
        }

        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
        }

        public void SetParameters()
        {
            // нет необходимости в дополнительных параметрах
        }
    }
}
