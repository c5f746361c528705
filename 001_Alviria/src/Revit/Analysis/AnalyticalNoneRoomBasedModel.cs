using System;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using System.Windows.Forms;

namespace Alviria.Revit.Analysis
{
    /// <summary>
    /// Класс базовый для моделей, 
    /// не использующих анализ на уровне Revit
    /// </summary>
    public class AnalyticalNoneRoomBasedModel : AnalyticalModel, IDisposable
    {
        protected AnalyticalNoneRoomBasedModel(View3D view)
            : base(view)
        {
            typeString_ += ".NoneRoomBased";
        }

        protected AnalyticalNoneRoomBasedModel()
            : base()
        {
            typeString_ += ".NoneRoomBased";
        }

        #region Закрытие системных ссылок


        /// <summary>
        /// Высвобождение управляемых ресурсов
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        /// <summary>
        /// Высвобождение управляемых ресурсов
        /// </summary>
        public void Dispose()
        {
            // Не изменяйте этот код. Разместите код очистки выше в методе Dispose(bool disposing).
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
