using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Класс, который отражает дверную раму без дверного полотна при экспорте в ЭКО
    /// </summary>
    public class MassesAnalyticalModelDoorFrame : AnalyticalDoorFrame
    {
        /// <summary>
        /// Конструктор рамы для дверей смоделированных в Revit
        /// </summary>
        /// <param name="parentDoor"></param>
        /// <param name="analyticalDoor"></param>
        /// <param name="analyticalGeometry"></param>
        /// <param name="owner"></param>
        public MassesAnalyticalModelDoorFrame(FamilyInstance parentDoor, MassesAnalyticalModelDoor analyticalDoor, List<GeometryObject> analyticalGeometry, MassesAnalyticalModel owner)
            : base(parentDoor, analyticalDoor, analyticalGeometry, owner)
        {
            // доп. параметров нет
        }

        /// <summary>
        /// Констуктор рамы для дверей смоделированных в ЭКО
        /// </summary>
        /// <param name="directShape"></param>
        /// <param name="owner"></param>
        public MassesAnalyticalModelDoorFrame(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры задаются в SetParameters
        }


        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }

        public void SetParameters()
        {
            // нет дополнительных параметров для данного класса
        }
    }
}
