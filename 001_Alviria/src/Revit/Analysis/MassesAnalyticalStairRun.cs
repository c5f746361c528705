using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;


namespace Alviria.Revit.Analysis
{
    public class MassesAnalyticalStairRun : AnalyticalStair
    {
        // Конструктор для объектов, смоделированных в Revit
        public MassesAnalyticalStairRun(StairsRun parentStair, MassesAnalyticalModel owner, Transform transform)
            : base(parentStair, owner, transform)
        {
            // нет доп. параметров
        }


        // Конструктор для объектов, созданных в Revit на основе ЭКО
        public MassesAnalyticalStairRun(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {   
            // параметры устанавливаются в функции SetParameters
            
        }

        public void SetParameters()
        {
            ;// нет дополнительных параметров
        }

        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
            // параметры в этом классе не используются
        }
    }
}
