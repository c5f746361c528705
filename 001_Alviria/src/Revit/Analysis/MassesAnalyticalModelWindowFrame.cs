using Autodesk.Revit.UI;
using Autodesk.Revit.DB;


namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Класс, отражающий раму, которая становится проемом 
    /// за счет выстраивания правильной иерархии стен в витраже в Revit
    /// </summary>
    public class MassesAnalyticalModelWindowFrame : AnalyticalWindowFrame
    {
        /// <summary>
        /// Конструктор для рам окон, созданных в составе витражей
        /// </summary>
        /// <param name="parentCurtainWall"> родительская стена</param>
        /// <param name="analyticalWindow"> окно </param>
        /// <param name="owner"></param>
        public MassesAnalyticalModelWindowFrame(Wall parentCurtainWall, MassesAnalyticalModelWindow analyticalWindow, MassesAnalyticalModel owner)
            : base(parentCurtainWall, analyticalWindow, owner)
        {
            // для рам витражей параметров нет
        }

        /// <summary>
        /// Конструктор для окон смоделированных в модели Revit
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <param name="analyticalWindow"></param>
        /// <param name="owner"></param>
        public MassesAnalyticalModelWindowFrame(FamilyInstance parentWindow, MassesAnalyticalModelWindow analyticalWindow, MassesAnalyticalModel owner)
            : base(parentWindow, analyticalWindow, owner)
        {
            // для рам окон из моделей нет доп. параметров
        }

        /// <summary>
        /// Конструктор для окон смоделированных в ЭКО
        /// </summary>
        /// <param name="directShape"></param>
        /// <param name="owner"></param>
        public MassesAnalyticalModelWindowFrame(DirectShape directShape, MassesAnalyticalModel owner)
            : base(directShape, owner)
        {
            // параметры задаются в SetParameters
        } 

        /// <summary>
        /// Установка параметров в Revit
        /// </summary>
        public void SetParameters()
        {

        }
       
        /// <summary>
        /// Обновление элемента в Revit  при обратной связи 
        /// </summary>
        public override void UpdateEntity()
        {
            base.UpdateEntity();
        }
    }
}
