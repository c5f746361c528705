/*
 * Holds the export state (document, view, fire analytical model and output folder) and turns valid
 * analysis elements into geometry on native geometry objects by passing each element's
 * representation to a CreateGeometry overload taking an Element. The output folder starts empty
 * and is set through SetOutputDir before export, and geometry targets are passed as raw pointers,
 * hence the unsafe partial class.
 */
#define _TRACE

using System;

using Autodesk.Revit;
using Autodesk.Revit.DB;

using Alviria.BimML.Objects;
using Alviria.Revit.Analysis;

using Alviria.Revit;

using Autodesk.Revit.DB.Analysis;

namespace ZenveRix.Ixnotec
{
    unsafe public partial class BimmlExporter : IDisposable
    {
        private Document document_;
        private View view_;
        private FireAnalyticalModel analyticalView_;
        private string outputDir_;

        public BimmlExporter()
            : base()
        {
            document_ = null;
            view_ = null;
            analyticalView_ = null;
            // Starting as an empty string rather than null means later string use sees an empty
            // path until SetOutputDir runs.
            outputDir_ = String.Empty; ;
        }

        /// <summary>
        /// Verwaltet sämtliche nicht verwalteten Ressourcen. Arbeitet mit dem Standard-Dispose-Muster. Diese Methode ist virtuell.
        /// </summary>
        /// <param name="A_0">Bei true verwaltete sowie nicht verwaltete Ressourcen freigeben. Bei false nur nicht verwaltete Ressourcen freigeben.</param>
        protected virtual void Dispose(bool A_0)
        {
        }

        /// <summary>
        /// Führt anwendungsspezifische Aufgaben in Zusammenhang mit dem Freigeben, Zurückgeben oder Zurücksetzen von nicht verwalteten Ressourcen durch.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // After the explicit dispose, the runtime will not run a finalizer again for this
            // instance.
            GC.SuppressFinalize(this);
        }

        private unsafe void CreateGeometry(Object_WithGeometry* @object, AnalyticalModelElementBase analyticalObject)
        {
            // Invalid analytical elements are skipped silently before the pointer is checked, so
            // no geometry is written for them.
            if (analyticalObject.IsValid == false)
                return;

            if (@object == null)
                return;

            // Only when both checks pass is the element's Representation, cast to Element, handed
            // to the overload that builds the geometry into the target object.
            this.CreateGeometry(@object, (Element)analyticalObject.Representation);
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Set outputDir_
        /// </summary>
        /// <param name="outputDir"></param>
        public void SetOutputDir(string outputDir)
        {
            // The path is stored exactly as given, with no check, so an empty or null path is
            // accepted.
            this.outputDir_ = outputDir;
        }
    }
}
