using Autodesk.Revit.UI;
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    public class MassesAnalyticalShadingObject : AnalyticalShadingObject
    {
        // Конструктор для затеняющих экранов, смоделированных в Revit
        public MassesAnalyticalShadingObject(FamilyInstance parentShadingObject, MassesAnalyticalModel owner)
            : base(parentShadingObject, owner)
        {
            // нет доп. параметров
        }

        // Конструктор для затеняющих экранов смоделированных на базе direct shape
        public MassesAnalyticalShadingObject(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры задаются в SetParameters вне конструктора
        }

        // Установка параметров в Revit
        public void SetParameters()
        {
        }

        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
            // параметры SOLARiS_Object_Type и SOLARiS Tag заданы на уровне SetParameters
        }
    }
}
