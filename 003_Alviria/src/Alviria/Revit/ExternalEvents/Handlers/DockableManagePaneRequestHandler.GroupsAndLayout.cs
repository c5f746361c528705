using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.UI;
using Alviria.Revit.Analysis;
using Alviria.Revit.Dialogs;
using Alviria.Revit.Ixnotec;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.Services;

namespace Alviria.Revit.ExternalEvents.Handlers
{
    internal partial class DockableManagePaneRequestHandler
    {
        /// <summary>
        /// Shows or hides a group's members in the active view as its tree item is checked; a
        /// hidden parent (visibility false) hides its subgroups too, null means "as the tree says".
        /// </summary>
        private void SetGroupsVisability(AnalyticalModelElementReferenceGroup group, List<GroupTreeViewItem> items, bool? visability)
        {
            GroupTreeViewItem item = items.Find(i => i.Name == group.Name);
            bool visible = visability != false && (item != null ? item.IsChecked : group.Visible);
            group.Visible = visible;

            View view = group.Representation.Document.ActiveView;
            List<ElementId> changed = new List<ElementId>();
            foreach (var member in group.Members)
            {
                if (member.Value.DirectShape != null && member.Value.DirectShape.IsHidden(view) == visible)
                    changed.Add(member.Key);
            }
            if (changed.Count > 0)
            {
                if (visible)
                    view.UnhideElements(changed);
                else
                    view.HideElements(changed);
            }

            foreach (var subGroup in group.SubGroups)
                SetGroupsVisability(subGroup.Value, items, visible);
        }

        /// <summary>
        /// Adds a building structure record (floor, section, fire compartment or functional part)
        /// to the model of the active view through the layout dialog; saved only on OK.
        /// </summary>
        public void SetLayout(UIApplication uiApplication)
        {
            var doc = uiApplication.ActiveUIDocument.Document;
            if (!AnalyticalModel.IsAnalytical(doc.ActiveView))
            {
                ServiceProvider.Instance.GetService<MessageService>().ShowMessage(StringConstants.MESSAGES_ACTIVE_VIEW_IS_NOT_ANALYTICAL);
                return;
            }

            var fireAnalysisModel = new FireAnalyticalModel(doc.ActiveView as View3D);
            if (!fireAnalysisModel.IsValid()) return;

            var model = IxnotecModel.Create(fireAnalysisModel);
            model.loadFromModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());

            if (new LayoutCreationDialog(model).ShowDialog() == DialogResult.OK)
                model.saveToModelPropertyObject(fireAnalysisModel.GetModelPropertyElement());
        }
    }
}
