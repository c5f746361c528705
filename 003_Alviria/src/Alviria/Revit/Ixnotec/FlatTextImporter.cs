/*
 * Builds the model in a fixed order. It parses the whole file first, so a missing or unparsable
 * file ends the call before the Revit document is touched. It then opens a single transaction and
 * creates the analytical model, its groups and every parsed item, then the property and crop box
 * objects. If model creation fails, the transaction is rolled back. The new view is only activated
 * after the commit, and the method's result reports which of these paths was taken.
 */
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Alviria.Revit.Analysis;
using Alviria.Revit.Ixnotec.FlatText;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Reads a flat-text model file and builds its analytical model (compartments, passes, vents, stairs) in a new
    /// 3D view named after the file, stores the model on the view's property object and makes the view active.
    /// </summary>
    public class FlatTextImporter
    {
        UIApplication uiapp_ = null;

        public FlatTextImporter(UIApplication uiapp)
        {
            this.uiapp_ = uiapp;
        }

        /// <summary>
        /// Returns false if the file is missing, if it does not parse, or if the model or its view
        /// cannot be created; returns true once the new view is active.
        /// </summary>
        public bool ImportAsMonolithFile(string path)
        {
            IxnotecModel model = IxnotecModel.Create();
            // The || short-circuits, so Parse is never called for a path that does not exist.
            if (!File.Exists(path) || !model.Parse(File.ReadAllText(path)))
                return false;
            Document doc = this.uiapp_.ActiveUIDocument.Document;
            FireModelParameters parameters = new FireModelParameters();
            parameters.Name = Path.GetFileNameWithoutExtension(path);
            // The new model records whichever view is active when the import starts as its parent.
            parameters.ParentViewId = doc.ActiveView.Id;
            FireAnalyticalModel analyticalModel;
            using (Transaction transaction = new Transaction(doc, "Flat text import"))
            {
                transaction.Start();
                analyticalModel = FireAnalyticalModel.CreateModel(doc, parameters);
                // A null model or view rolls back the open transaction, so a failed import leaves
                // the document unchanged.
                if (analyticalModel == null || analyticalModel.Representation == null)
                {
                    transaction.RollBack();
                    return false;
                }
                // The groups are created before any item is converted, and the items follow in a
                // fixed order: comps, gcomps, passes, vertical and horizontal vents, stairs,
                // railings.
                analyticalModel.CreateAnalyticalGroups();
                foreach (Comp comp in model.Comps.Items.Values) comp.ToRevitObject(analyticalModel);
                foreach (GCompItem gcomp in model.GComps.Items.Values) gcomp.ToRevitObject(analyticalModel);
                foreach (Pass pass in model.Passes.Items.Values) pass.ToRevitObject(analyticalModel, false);
                foreach (VentVItem vent in model.VentsV.Items.Values) vent.ToRevitObject(analyticalModel, false);
                foreach (VentHItem vent in model.VentsH.Items.Values) vent.ToRevitObject(analyticalModel, false);
                foreach (Stair stair in model.Stairs.Items.Values) stair.ToRevitObject(analyticalModel);
                foreach (Railing railing in model.Railings.Items.Values) railing.ToRevitObject(analyticalModel);
                analyticalModel.CreatePropertyObject();
                analyticalModel.CreateCropBoxObject(5.0, 5.0, 5.0);
                // This runs after CreatePropertyObject, because the element it writes into is
                // fetched from the analytical model only at this point.
                model.saveToModelPropertyObject(analyticalModel.GetModelPropertyElement());
                transaction.Commit();
            }
            // The view switch happens after Commit, outside the transaction.
            this.uiapp_.ActiveUIDocument.ActiveView = analyticalModel.Representation;
            return true;
        }
    }
}
