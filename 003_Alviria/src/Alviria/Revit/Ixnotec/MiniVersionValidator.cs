/*
 * Decides whether the reduced plug-in variant applies to a given view. Validate never reads the
 * view and always returns true, so every caller gets the same answer for any view, including null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.Revit.UI;

using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec
{
    internal class MiniVersionValidator
    {
        //////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Constructors and destructor

        public MiniVersionValidator() : base() { }

        #endregion

        #region Methods

        /// <summary>
        /// Проверяет, нужно ли использовать мини-версию плагина в данной ситуации.
        /// </summary>
        /// <param name="viewToValidate">Проверяемые вид.</param>
        /// <returns>true - в данной ситуации нужно использовать мини-версию плагина, 
        /// false - в данной ситуации нужно использовать полнофункциональную версию плагина.</returns>
        public bool Validate(View viewToValidate)
        {
            return true;
        }

        #endregion
    }
}
