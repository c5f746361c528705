using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Alviria.Analysis.CurtainWalls;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Analytical window view from analytical window class
    /// </summary>
    public class MassesAnalyticalModelWindow : AnalyticalWindow
    {
        /// <summary>
        /// Конструктор для окон, созданных в составе витражей
        /// </summary>
        /// <param name="parentCurtainWall"></param>
        /// <param name="analyticalCurtainCellGroup"></param>
        /// <param name="owner"></param>
        public MassesAnalyticalModelWindow(Wall parentCurtainWall, AnalyticalCurtainCellGroup analyticalCurtainCellGroup, MassesAnalyticalModel owner)
            : base(parentCurtainWall, analyticalCurtainCellGroup, owner)
        {
            // для витражей параметров нет
        }

        public MassesAnalyticalModelWindow(FamilyInstance parentWindow, List<GeometryObject> analyticalGeometry, MassesAnalyticalModel owner)
            : base(parentWindow, analyticalGeometry, owner)
        {
            // для окон из семейств параметров нет
        }


        public MassesAnalyticalModelWindow(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры задаются в SetParameters
        }

        // Установка параметров в Revit
        public void SetParameters()
        {

        }


        // Обновление элемента в Revit  при обратной связи 
        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }

    }
}
