using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;


namespace Alviria.Revit.Analysis
{
    public class MassesAnalyticalStairLanding : AnalyticalStair
    {
        // Конструктор для объектов, смоделированных в Revit
        public MassesAnalyticalStairLanding(StairsLanding parentStair, MassesAnalyticalModel owner, Transform transform)
            : base(parentStair, owner, transform)
        {
            // нет доп. параметров
        }


        // Конструктор для объектов, созданных в Revit на основе ЭКО
        public MassesAnalyticalStairLanding(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {   
            // параметры устанавливаются в SetParameters
        }

        public void SetParameters()
        {
            ;// нет доп. параметров
        }

        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
            // в этом классе параметры не используются
        }
    }
}
