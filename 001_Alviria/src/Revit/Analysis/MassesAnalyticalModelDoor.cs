using System.Collections.Generic;


using Autodesk.Revit.DB;

namespace Alviria.Revit.Analysis
{
    public class MassesAnalyticalModelDoor : AnalyticalDoor
    {
        // Конструктор для элементов, смоделированных в Revit
        public MassesAnalyticalModelDoor(FamilyInstance parentDoor, MassesAnalyticalModel owner, List<GeometryObject> panelsGeometry)
            : base(parentDoor, owner, panelsGeometry)
        {
            // доп. параметров нет
        }

        // Конструктор для элементов, созданных ЭКО
        public MassesAnalyticalModelDoor(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры зданий задаются в SetParameters
        }

        // Обновление элемента в Revit для обратной связи 
        /// <summary>
        /// Обновление переменных Revit 
        /// из ключей, обновленных в ЭКО
        /// </summary>
        public override void UpdateEntity()
        {
            // обновление параметров
            base.UpdateEntity();
        }

        /// <summary>
        /// Установка переменных из Revit для обратной связи
        /// Нет дополнительных переменных для окон, смоделированных в Revit
        /// </summary>
        public void SetParameters()
        {

        }
    }
}
