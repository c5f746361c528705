/*
 * Keeps a lighting analytical model and a map from integer keys to reference groups that starts
 * empty. It offers a window-creation hook and the standard dispose pattern.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;

namespace Alviria.Revit.Analysis
{
    internal class LightingAnalyticalModelElementsFactory : IDisposable
    {
        private LightingAnalyticalModel model_;

        private Dictionary<int, AnalyticalModelElementReferenceGroup> groups_;

        public LightingAnalyticalModelElementsFactory(LightingAnalyticalModel model)
        {
            this.model_ = model;
            this.groups_ = new Dictionary<int, AnalyticalModelElementReferenceGroup>();
        }

        /// <summary>
        /// Returns null in this class. Because the method is virtual, a subclass can build the
        /// window for a family instance from its analytical geometry.
        /// </summary>
        public virtual LightingAnalyticalModelWindow createWindow(FamilyInstance parent, List<GeometryObject> analyticalGeometry)
        {
            return null;
        }

        public void Dispose()
        {
            // Calls the protected overload with true and then suppresses finalization. That
            // overload is empty here, so a subclass overrides it to release what it holds.
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool pdisposing)
        {
        }
    }
}
