/*
 * Abstract base for a results panel that keeps display options (transparency, visualization
 * method, a list of mesh element ids, and fill and contour flags) and converts its result
 * selectors and animation slider to numeric VDataItem records and back. Saving reads each named
 * control from a holder. A combo box adds its selected index as a double, and a missing control or
 * one of another type adds -1. Restoring reads the same fixed positions back. DrawMeshes and
 * HideMeshes draw nothing themselves: they put a request id on the shared results display handler
 * and raise its event. A derived class must assign both result holders and the animation holder
 * before any save or restore call, because those fields are used without null checks.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Alviria.Revit.Ixnotec.FlatText;
using Alviria.Revit.ExternalEvents.Handlers;

namespace Alviria.Revit.Ixnotec {
    public abstract partial class AnalysisManagePanel: IManagePanel {
        /// <summary>
        /// Transparency value. Only SetTransparency writes it and nothing in this class reads it,
        /// so its valid range is set by whoever reads it.
        /// </summary>
        protected int TRANSPARECY;
        /// <summary>
        /// Visualization method code. It is stored and returned unchanged, with no range check.
        /// </summary>
        protected int VISMETHOD;
        /// <summary>
        /// SetMeshes keeps the caller's list reference, so later changes to that list show through
        /// GetMeshes. A null argument is stored as is.
        /// </summary>
        protected List<ElementId> MESHES;
        /// <summary>
        /// Flags for slice filling, mesh contours and slice contours. Each has a plain getter and
        /// setter below.
        /// </summary>
        protected bool FillSlice;
        protected bool MeshContour;
        protected bool SliceContour;
        /// <summary>
        /// Holds the slider that GetAnimationControlHolderAsVData saves and
        /// InitAnimationControlHolderWithVData sets.
        /// </summary>
        protected AnimationControlsHolder animationControlsHolder_;

        /// <summary>
        /// First and second selector holders. Controls are fetched from them by name through
        /// GetProperty. Records from the first are tagged "Value1" and records from the second
        /// "Value2".
        /// </summary>
        protected ResultControlsHolder resultControlsHolder_;
        protected ResultControlsHolder resultControlsHolder2_;
        public void SetTransparency(int tr) {
            TRANSPARECY = tr;
        }

        public int GetVisMethod() {
            return VISMETHOD;
        }

        public void SetVisMethod(int vm) {
            VISMETHOD = vm;
        }

        public List<ElementId> GetMeshes() {
            return MESHES;
        }

        public void SetMeshes(List<ElementId> m) {
            MESHES = m;
        }

        /// <summary>
        /// Asks the host to show results. It looks up the shared
        /// ResultsDisplayExternalEventHandler, writes a DisplayResult request with a null payload,
        /// then raises the handler's event. If no handler is registered, the call does nothing.
        /// </summary>
        public void DrawMeshes() {

            var rdeh = ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<ExternalEvents.Handlers.ResultsDisplayExternalEventHandler>();
            if (rdeh != null) {
                // The request is written before Raise so that the handler finds the DisplayResult
                // id when it runs.
                rdeh.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.DrawMesh, null);
                rdeh.Event.Raise();
            }

            // Keeps this instance reachable until this point. It has no other effect on the
            // request.
            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Follows the same path as DrawMeshes, but sends HideResult to the same handler.
        /// </summary>
        public void HideMeshes() {

            var rdeh = ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<ExternalEvents.Handlers.ResultsDisplayExternalEventHandler>();
            if (rdeh != null) {
                rdeh.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.HideMesh, null);
                rdeh.Event.Raise();
            }

            System.GC.KeepAlive(this);

        }

        /// <summary>
        /// MarshalAs U1 passes the bool as a single byte when these members are called across an
        /// unmanaged boundary. Managed callers see an ordinary bool.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetFillSlice() {
            return FillSlice;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetMeshContour() {
            return MeshContour;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetSliceContour() {
            return SliceContour;
        }

        public void SetFillSlice([MarshalAs(UnmanagedType.U1)] bool b) {
            FillSlice = b;
        }

        public void SetMeshContour([MarshalAs(UnmanagedType.U1)] bool b) {
            MeshContour = b;
        }

        public void SetSliceContour([MarshalAs(UnmanagedType.U1)] bool b) {
            SliceContour = b;
        }

        /// <summary>
        /// Builds a DT_RESULTS_CONTROL_HOLDER record tagged "Value1" from the first holder. Each
        /// selector adds one double in a fixed order: modeling type, modeling, case, data type,
        /// view type, value type, value units, objects group, units, unit vector, palette. These
        /// are positions 0 to 10, which the Init methods read back by index.
        /// </summary>
        public VDataItem GetResultsControlHolderAsVData() {
            VDataItem vs = VDataItem.Create();
            vs.DataType = VDataType.DT_RESULTS_CONTROL_HOLDER;
            vs.Comment = "Value1";
            // The test is on the exact type, so a control that is missing, is a TextBox, or
            // derives from ComboBox adds -1 rather than an index. A combo box with nothing
            // selected also adds -1, because that is its SelectedIndex.
            Control tmp = resultControlsHolder_.GetProperty("selected_modeling_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_modeling");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_case");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_data_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_view_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_value_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_value_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_objects_group");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_unit_vector");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else if (tmp != null && tmp.GetType() == typeof(TextBox) && double.TryParse(((TextBox)tmp).Text, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out double uv)) vs.Params.Add(uv);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_palette");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder_.GetProperty("selected_palette");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            // Runs after the last use of the controls. The record is returned as built.
            System.GC.KeepAlive(this);
            return vs;
        }

        /// <summary>
        /// Uses the same layout as GetResultsControlHolderAsVData but reads the second holder and
        /// tags the record "Value2". Both kinds share one DataType, so only the comment tells them
        /// apart.
        /// </summary>
        public VDataItem GetResultsControlHolderAsVData2() {
            VDataItem vs = VDataItem.Create();
            vs.DataType = VDataType.DT_RESULTS_CONTROL_HOLDER;
            ((IObjectBase)vs).Comment = "Value2";
            Control tmp = resultControlsHolder2_.GetProperty("selected_modeling_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_modeling");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_case");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_data_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_view_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_value_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_value_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_objects_group");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_unit_vector");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else if (tmp != null && tmp.GetType() == typeof(TextBox) && double.TryParse(((TextBox)tmp).Text, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out double uv)) vs.Params.Add(uv);
            else vs.Params.Add((double)-1);

            tmp = resultControlsHolder2_.GetProperty("selected_palette");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) vs.Params.Add((double)((ComboBox)tmp).SelectedIndex);
            else vs.Params.Add((double)-1);

            System.GC.KeepAlive(this);
            return vs;
        }

        /// <summary>
        /// Saves the slider as three values in the order Minimum, Maximum, Value. With no slider it
        /// writes 0, 100, 0, so the record always has exactly three entries.
        /// </summary>
        public VDataItem GetAnimationControlHolderAsVData() {
            VDataItem vs = VDataItem.Create();
            vs.DataType = VDataType.DT_ANIMATION_CONTROL_HOLDER;
            vs.Comment = "Slider";
            Slider tmp = animationControlsHolder_.GetSlider();
            if (tmp != null) {
                vs.Params.Add(tmp.Minimum);
                vs.Params.Add(tmp.Maximum);
                vs.Params.Add(tmp.Value);
            }
            else {
                vs.Params.Add((double)0);
                vs.Params.Add((double)100);
                vs.Params.Add((double)0);
            }

            System.GC.KeepAlive(this);
            return vs;
        }

        /// <summary>
        /// Restores the first holder by position. For each combo box, a stored index is applied
        /// only if it is zero or more and below the item count; otherwise the selection is cleared.
        /// Example: with 3 items, 2.0 selects index 2, while 3.0 or -1 clears the box. The record
        /// must hold at least eleven values. Its DataType and comment are not checked.
        /// </summary>
        public void InitResultsControlHolderWithVData(VDataItem vdata) {
            Control tmp = resultControlsHolder_.GetProperty("selected_modeling_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                // The int item count is compared with the double directly. So a value such as 1.5
                // with 3 items passes the test, and the cast truncates it to index 1.
                if (vdata.Params[0] >= 0 && cb.Items.Count > vdata.Params[0]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[0]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            // In WPF, setting SelectedIndex raises SelectionChanged when the index actually
            // changes. Any handlers attached to these controls therefore run during the restore,
            // in this top-to-bottom order.
            tmp = resultControlsHolder_.GetProperty("selected_modeling");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[1] >= 0 && cb.Items.Count > vdata.Params[1]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[1]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_case");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[2] >= 0 && cb.Items.Count > vdata.Params[2]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[2]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_data_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[3] >= 0 && cb.Items.Count > vdata.Params[3]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[3]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_view_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[4] >= 0 && cb.Items.Count > vdata.Params[4]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[4]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_value_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[5] >= 0 && cb.Items.Count > vdata.Params[5]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[5]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_value_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[6] >= 0 && cb.Items.Count > vdata.Params[6]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[6]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_objects_group");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[7] >= 0 && cb.Items.Count > vdata.Params[7]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[7]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder_.GetProperty("selected_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[8] >= 0 && cb.Items.Count > vdata.Params[8]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[8]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            // Position 9 is written as text, not as an index. A value of 0.1 becomes "0.1",
            // formatted with en-US so the decimal mark is always a point. A negative value puts
            // "0.05" in the box.
            tmp = resultControlsHolder_.GetProperty("selected_unit_vector");
            if (tmp != null && tmp.GetType() == typeof(TextBox)) {
                TextBox tb = (TextBox)tmp;
                if (vdata.Params[9] >= 0) ((TextBox)tmp).Text = ((double)vdata.Params[9]).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                else ((TextBox)tmp).Text = "0.05";
            }
            // Only positions 0 to 10 are read, so any values after position 10 are ignored.
            tmp = resultControlsHolder_.GetProperty("selected_palette");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[10] >= 0 && cb.Items.Count > vdata.Params[10]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[10]);
                else ((ComboBox)tmp).SelectedItem = null;
            }

            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Restores the second holder starting at position 3. Positions 0 to 2 of the record are
        /// never read, so the second holder's modeling type, modeling and case selectors keep their
        /// current state. Each control follows the same bound and clearing rules as
        /// InitResultsControlHolderWithVData, and the record must still hold at least eleven
        /// values.
        /// </summary>
        public void InitResultsControlHolderWithVData2(VDataItem vdata) {
            Control tmp = resultControlsHolder2_.GetProperty("selected_data_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[3] >= 0 && cb.Items.Count > vdata.Params[3]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[3]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder2_.GetProperty("selected_view_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[4] >= 0 && cb.Items.Count > vdata.Params[4]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[4]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder2_.GetProperty("selected_value_type");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[5] >= 0 && cb.Items.Count > vdata.Params[5]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[5]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder2_.GetProperty("selected_value_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[6] >= 0 && cb.Items.Count > vdata.Params[6]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[6]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder2_.GetProperty("selected_objects_group");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[7] >= 0 && cb.Items.Count > vdata.Params[7]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[7]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder2_.GetProperty("selected_units");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[8] >= 0 && cb.Items.Count > vdata.Params[8]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[8]);
                else ((ComboBox)tmp).SelectedItem = null;
            }
            tmp = resultControlsHolder2_.GetProperty("selected_unit_vector");
            if (tmp != null && tmp.GetType() == typeof(TextBox)) {
                TextBox tb = (TextBox)tmp;
                if (vdata.Params[9] >= 0) ((TextBox)tmp).Text = ((double)vdata.Params[9]).ToString(CultureInfo.CreateSpecificCulture("en-US"));
                else ((TextBox)tmp).Text = "0.05";
            }
            tmp = resultControlsHolder2_.GetProperty("selected_palette");
            if (tmp != null && tmp.GetType() == typeof(ComboBox)) {
                ComboBox cb = (ComboBox)tmp;
                if (vdata.Params[10] >= 0 && cb.Items.Count > vdata.Params[10]) ((ComboBox)tmp).SelectedIndex = (int)(vdata.Params[10]);
                else ((ComboBox)tmp).SelectedItem = null;
            }

            System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Restores the slider only when a slider exists and the record is non-null with type
        /// DT_ANIMATION_CONTROL_HOLDER; otherwise nothing changes. The record must hold at least
        /// three values.
        /// </summary>
        public void InitAnimationControlHolderWithVData(VDataItem vdata) {
            Slider tmp = animationControlsHolder_.GetSlider();
            if (tmp != null && vdata != null && vdata.DataType == VDataType.DT_ANIMATION_CONTROL_HOLDER) {
                var p = vdata.Params;
                // The order matters: Minimum, then Maximum, then Value. WPF coerces Maximum to be
                // no less than Minimum and Value to lie within the range, so setting Value last
                // places it inside the new range. Example: a record of 10, 50, 30 gives a 10 to 50
                // slider at 30, while a stored Value of 70 would show as 50.
                tmp.Minimum = p[0];
                p = vdata.Params;
                tmp.Maximum = p[1];
                p = vdata.Params;
                tmp.Value = p[2];
            }
            // Keeps this instance reachable until the slider updates are done.
            System.GC.KeepAlive(this);
        }
    }
}
