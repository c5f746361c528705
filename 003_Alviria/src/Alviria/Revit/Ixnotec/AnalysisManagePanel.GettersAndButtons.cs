/*
 * Connects the results panel's WPF controls to the rest of the add-in. SetImportedResults turns an
 * imported model into the lists shown in the modeling, modeling-type, case and value-type
 * selectors. A large set of getters reads back what the user picked, usually by looking up a named
 * control in a controls holder and mapping its selection to a number, with a fixed fallback when
 * the control is absent or its text does not parse. The "previous" getters and NeedUpdateResults
 * compare the last shown selection with the current one so callers can skip redundant redraws. The
 * button handlers never touch the Revit document directly; each one queues a numbered request on
 * an external event handler, which Revit runs later in a valid API context.
 */
using Alviria.Revit.ExternalEvents.Handlers;

namespace Alviria.Revit.Ixnotec
{
    
    
    // Alviria.Revit.Ixnotec.AnalysisManagePanel
    public abstract partial class AnalysisManagePanel : IManagePanel
    {
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.SetImportedResults
        public virtual void SetImportedResults(Alviria.Revit.Ixnotec.FlatText.IxnotecModel model)
        {
            // Keep the model before anything else: the second half of this method and
            // GetImportedResults both read importedResults_ rather than the parameter.
            this.importedResults_ = model;
            System.Collections.Generic.List<string> mVals = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> calcList = new System.Collections.Generic.List<string>();
            // Old meshes are cleared and dropped, because they belong to the previous import and
            // must not be drawn against the new one.
            if ((MESHES != null))
            {
                MESHES.Clear();
                MESHES = null;
            }
            // SSims is a SortedDictionary, so simulations are visited in ascending key order, and
            // that order decides the order of calcList and which modeling is taken as the first
            // one further down.
            System.Collections.Generic.SortedDictionary<int, Alviria.Revit.Ixnotec.FlatText.SSimItem>.Enumerator simEnumerator = model.SSims.Items.GetEnumerator();
            while (simEnumerator.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<int, Alviria.Revit.Ixnotec.FlatText.SSimItem> item = simEnumerator.Current;
                // Modeling numbers are stored as strings for the combo box; the Contains check
                // keeps one entry per number even when several simulations share it.
                if ((!calcList.Contains(item.Value.Number.ToString())))
                {
                    calcList.Add(item.Value.Number.ToString());
                }
                // Solver code 1 adds only the evacuation label, 2 only the FH label, and 3 adds
                // both; any other code adds nothing. Each label is added at most once, so three
                // simulations with solvers 1, 1 and 3 give exactly two labels, evacuation then FH.
                if ((item.Value.Solver == 1))
                {
                    if ((!mVals.Contains(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE)))
                    {
                        mVals.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE);
                    }
                }
                else
                {
                    if ((item.Value.Solver == 2))
                    {
                        if ((!mVals.Contains(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE)))
                        {
                            mVals.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE);
                        }
                    }
                    else
                    {
                        if ((item.Value.Solver == 3))
                        {
                            if ((!mVals.Contains(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE)))
                            {
                                mVals.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_EVAC_TYPE);
                            }
                            if ((!mVals.Contains(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE)))
                            {
                                mVals.Add(StringConstants.CALC_MANAGE_PANEL_MODELING_TYPE_ITEM_FH_TYPE);
                            }
                        }
                    }
                }
            }
            // Modeling types and modelings are pushed to the UI before the type list is built,
            // since the type list below depends on the same two lists.
            this.SetModelingTypes(mVals);
            this.SetModelings(calcList);
            // Case numbers are collected from both OValues and OVSets and merged into one list
            // without duplicates, keeping first-seen order: OValues cases first, then any new ones
            // from OVSets.
            System.Collections.Generic.List<string> casesList = new System.Collections.Generic.List<string>();
            // The Count checks just skip creating an enumerator when a list is empty; an empty
            // list simply adds no cases.
            if ((importedResults_.OValues.Count > 0))
            {
                System.Collections.Generic.List<Alviria.Revit.Ixnotec.FlatText.OValueScheldue>.Enumerator val = importedResults_.OValues.GetEnumerator();
                while (val.MoveNext())
                {
                    Alviria.Revit.Ixnotec.FlatText.OValueScheldue valueScheldue = val.Current;
                    if ((!casesList.Contains(valueScheldue.Case.ToString())))
                    {
                        casesList.Add(valueScheldue.Case.ToString());
                    }
                }
            }
            if ((importedResults_.OVSets.Count > 0))
            {
                System.Collections.Generic.List<Alviria.Revit.Ixnotec.FlatText.OVSetScheldue>.Enumerator val0 = importedResults_.OVSets.GetEnumerator();
                while (val0.MoveNext())
                {
                    Alviria.Revit.Ixnotec.FlatText.OVSetScheldue item0 = val0.Current;
                    if ((!casesList.Contains(item0.Case.ToString())))
                    {
                        casesList.Add(item0.Case.ToString());
                    }
                }
            }
            SetCases(casesList);
            System.Collections.Generic.List<Alviria.Revit.Ixnotec.FlatText.VNameItem> typeList = new System.Collections.Generic.List<Alviria.Revit.Ixnotec.FlatText.VNameItem>();
            // Value types are only filled when the import produced at least one recognized solver
            // label and at least one modeling; otherwise SetTypes receives an empty list and the
            // selector is cleared of useful entries.
            if (((mVals.Count > 0) 
                        && (calcList.Count > 0)))
            {
                // Only the first modeling found, in SSims key order, supplies the value types. For
                // example, simulations keyed 1 and 2 with numbers 5 and 7 give calcList ["5",
                // "7"], so only VName schedules whose Modeling is 5 are used here.
                int currentModeling = int.Parse(calcList[0]);
                System.Collections.Generic.List<Alviria.Revit.Ixnotec.FlatText.VNameScheldue>.Enumerator val1 = importedResults_.VNames.GetEnumerator();
                while (val1.MoveNext())
                {
                    Alviria.Revit.Ixnotec.FlatText.VNameScheldue modeltypes = val1.Current;
                    // Several schedules may match the same modeling; their items are all appended,
                    // each schedule contributing in ascending key order because Items is a
                    // SortedDictionary.
                    if ((modeltypes.Modeling == currentModeling))
                    {
                        System.Collections.Generic.SortedDictionary<int, Alviria.Revit.Ixnotec.FlatText.VNameItem>.Enumerator val2 = modeltypes.Items.GetEnumerator();
                        while (val2.MoveNext())
                        {
                            System.Collections.Generic.KeyValuePair<int, Alviria.Revit.Ixnotec.FlatText.VNameItem> pair = val2.Current;
                            typeList.Add(pair.Value);
                        }
                    }
                }
            }
            SetTypes(typeList);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.SetPopulationGroups
        public void SetPopulationGroups(System.Collections.Generic.List<int> groups)
        {
            // The group selector lives in the primary results holder under the key
            // "selected_objects_group"; if the holder has no such control, the call does nothing.
            System.Windows.Controls.Control objGroupProperty = resultControlsHolder_.GetProperty("selected_objects_group");
            if ((objGroupProperty != null))
            {
                System.Windows.Controls.ComboBox groupCtrl = ((System.Windows.Controls.ComboBox)(objGroupProperty));
                // The list is rebuilt from scratch so groups from a previous result set never
                // linger.
                groupCtrl.Items.Clear();
                System.Collections.Generic.List<int>.Enumerator val = groups.GetEnumerator();
                while (val.MoveNext())
                {
                    int id = val.Current;
                    // Group id 0 is shown as the localized "all" label instead of the number.
                    // GetPopulationGroup relies on this: parsing that label as an integer fails
                    // and yields 0, so "all" round-trips back to id 0.
                    if ((id == 0))
                    {
                        groupCtrl.Items.Add(StringConstants.CALC_MANAGE_PANEL_POPULATION_GROUPS_ALL);
                    }
                    else
                    {
                        groupCtrl.Items.Add(id);
                    }
                }
                // The first entry is selected so a group is always chosen after refilling, unless
                // the list passed in was empty.
                if ((groupCtrl.Items.Count > 0))
                {
                    groupCtrl.SelectedIndex = 0;
                }
            }
            // Keeps this panel reachable until the UI work above has completed; the same call
            // closes most methods in this file.
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.SetViewType
        public virtual void SetViewType(ResultsViewType val)
        {
            // The combo box index is the numeric value of the ResultsViewType enum, so items in
            // the view-type selector must be listed in the same order as the enum; GetViewType
            // applies the inverse mapping.
            System.Windows.Controls.Control viewTypeProperty = resultControlsHolder_.GetProperty("selected_view_type");
            if ((viewTypeProperty != null))
            {
                ((System.Windows.Controls.ComboBox)(viewTypeProperty)).SelectedIndex = ((int)(val));
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetSessionId
        public int GetSessionId()
        {
            // A session entry is expected to begin with its numeric id followed by a dash, so
            // "12-Evening run" yields 12; -1 means no session control or nothing selected.
            if (((this.m_SessionCbx != null) 
                        && (this.m_SessionCbx.SelectedIndex >= 0)))
            {
                char[] splitter = new char[1] {'-'};
                // Only the text before the first dash is parsed, with int.Parse, so an entry whose
                // prefix is not an integer raises a FormatException to the caller.
                int sid = int.Parse(this.m_SessionCbx.SelectedItem.ToString().Split(splitter)[0]);
                System.GC.KeepAlive(this);
                return sid;
            }
            System.GC.KeepAlive(this);
            return -1;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetSessionLkid
        public string GetSessionLkid()
        {
            // Returns the raw text without trimming or validation; an empty string means the text
            // box does not exist.
            if ((this.m_LkidTbx != null))
            {
                string str = this.m_LkidTbx.Text;
                System.GC.KeepAlive(this);
                return str;
            }
            System.GC.KeepAlive(this);
            return string.Empty;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetScaleImage
        public byte[] GetScaleImage(int scaleId, Autodesk.Revit.DB.ImageResolution resolution)
        {
            byte[] rc = null;
            // Scale images are taken from the calculation panel's palette holder obtained through
            // the ManagePanelHolder singleton, not from this panel's own paletteControlsHolder_.
            PaletteControlsHolder paletteHolder = ManagePanelHolder.Instance.Calculation.GetPaletteControlsHolder();
            Alviria.WPF.ColorScaleControl scaleCtrl;
            System.Windows.UIElement element;
            System.Type type = typeof(Alviria.WPF.ColorScaleControl);
            // Palette controls are keyed by the decimal text of the scale id, so scale 3 is looked
            // up under "3".
            element = paletteHolder.GetControl(string.Format("{0}", scaleId));
            if ((element != null))
            {
                // The type test is an exact match, so a subclass of ColorScaleControl stored under
                // that key is not exported and the method returns null.
                if ((element.GetType() == type))
                {
                    scaleCtrl = ((Alviria.WPF.ColorScaleControl)(element));
                    // Each supported Revit resolution becomes the same horizontal and vertical DPI
                    // passed to SaveAsImage, e.g. DPI_300 renders at 300 by 300. Any other enum
                    // value leaves rc null, as does a missing control.
                    switch (resolution)
                    {
                        case Autodesk.Revit.DB.ImageResolution.DPI_72:
                            rc = scaleCtrl.SaveAsImage(72, 72);
                            break;
                        case Autodesk.Revit.DB.ImageResolution.DPI_150:
                            rc = scaleCtrl.SaveAsImage(150, 150);
                            break;
                        case Autodesk.Revit.DB.ImageResolution.DPI_300:
                            rc = scaleCtrl.SaveAsImage(300, 300);
                            break;
                        case Autodesk.Revit.DB.ImageResolution.DPI_600:
                            rc = scaleCtrl.SaveAsImage(600, 600);
                            break;
                    }
                }
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetLogControlsHolder
        public LogControlsHolder GetLogControlsHolder()
        {
            // These holder getters return the fields as they are, with no lookup and no null
            // check, so callers share the same holder instances the panel uses.
            return logControlsHolder_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetProgressControlsHolder
        public ProgressControlsHolder GetProgressControlsHolder()
        {
            return progressControlsHolder_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPaletteControlsHolder
        public PaletteControlsHolder GetPaletteControlsHolder()
        {
            return paletteControlsHolder_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetMinMaxValues
        public System.Tuple<double, double> GetMinMaxValues()
        {
            // The pair is (minimum, maximum); UpdatePalette passes Item1 as the lower and Item2 as
            // the upper bound of the colour scale.
            return minMaxValue_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetMinMaxValues2
        public System.Tuple<double, double> GetMinMaxValues2()
        {
            // Same shape as GetMinMaxValues but for the second result view, and used by
            // UpdatePalette2.
            return minMaxValue2_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetBackgroundValue
        public double GetBackgroundValue()
        {
            return backgroundValue_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetTimeStep
        public double GetTimeStep()
        {
            // Defaults to 10.0 whenever the text box content cannot be read as a number.
            double stepValue = 10.0;
            Xceed.Wpf.Toolkit.DoubleUpDown val = animationControlsHolder_.GetTimeStepTextbox();
            Xceed.Wpf.Toolkit.Primitives.InputBase val0 = val;
            // Parsing uses en-US rules, so "2.5" gives 2.5 regardless of the Windows locale, while
            // "2,5" fails under NumberStyles.Float (no thousands separators allowed) and falls
            // back to 10.0.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            // The Text property of the up-down control is parsed instead of its Value, so what the
            // user has typed counts even before the control commits it.
            if (!double.TryParse(val0.Text, System.Globalization.NumberStyles.Float, culture, out stepValue))
            {
                // TryParse sets its out value to 0 on failure, so the default has to be restored
                // here rather than relying on the initializer.
                stepValue = 10.0;
            }
            System.GC.KeepAlive(this);
            return stepValue;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetAnimationDelay
        public double GetAnimationDelay()
        {
            // Same parsing as GetTimeStep with a fallback of 200.0; the value is returned as
            // typed, with no range check, so 0 or a negative number passes through.
            double delayValue = 200.0;
            Xceed.Wpf.Toolkit.DoubleUpDown val = animationControlsHolder_.GetAnimationDelayTextbox();
            Xceed.Wpf.Toolkit.Primitives.InputBase val0 = val;
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            if (!double.TryParse(val0.Text, System.Globalization.NumberStyles.Float, culture, out delayValue))
            {
                delayValue = 200.0;
            }
            System.GC.KeepAlive(this);
            return delayValue;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetCase
        public int GetCase()
        {
            // -1 is returned only when the case control is missing or nothing is selected. If the
            // selected item's text is not an integer, TryParse overwrites rc with 0, so 0 rather
            // than -1 signals an unparsable case.
            int rc = -1;
            System.Windows.Controls.Control caseProperty = resultControlsHolder_.GetProperty("selected_case");
            if ((caseProperty != null))
            {
                System.Windows.Controls.ComboBox caseCtrl = ((System.Windows.Controls.ComboBox)(caseProperty));
                if ((caseCtrl.SelectedIndex >= 0))
                {
                    // The selected item is cast to string, which matches the case list built as
                    // strings in SetImportedResults.
                    int.TryParse(((string)(caseCtrl.SelectedItem)), out rc);
                }
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetModeling
        public virtual int GetModeling()
        {
            // Same contract as GetCase: -1 for no control or no selection, 0 when the selected
            // text does not parse, otherwise the modeling number shown in the list. Overrides must
            // keep this contract because NeedUpdateResults compares it with the stored previous
            // modeling.
            int rc = -1;
            System.Windows.Controls.Control modelingProperty = resultControlsHolder_.GetProperty("selected_modeling");
            if ((modelingProperty != null))
            {
                System.Windows.Controls.ComboBox calcCtrl = ((System.Windows.Controls.ComboBox)(modelingProperty));
                if ((calcCtrl.SelectedIndex >= 0))
                {
                    int.TryParse(((string)(calcCtrl.SelectedItem)), out rc);
                }
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetValueType
        public int GetValueType()
        {
            // The selected display name is translated to its numeric id through valueTypesMap_, so
            // the combo box entries must be keys of that map.
            System.Windows.Controls.Control valueProperty = resultControlsHolder_.GetProperty("selected_value_type");
            if ((valueProperty != null))
            {
                System.Windows.Controls.ComboBox valueCtrl = ((System.Windows.Controls.ComboBox)(valueProperty));
                if ((valueCtrl.SelectedItem != null))
                {
                    string item = ((string)(valueCtrl.SelectedItem));
                    // A selected name that is not in the map is treated like no selection and
                    // gives -1.
                    if (this.valueTypesMap_.ContainsKey(item))
                    {
                        int valueProp = this.valueTypesMap_[item];
                        System.GC.KeepAlive(this);
                        return valueProp;
                    }
                }
            }
            System.GC.KeepAlive(this);
            return -1;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetViewOption
        public int GetViewOption()
        {
            // Returns a 1-based option: the first item gives 1. With no selection SelectedIndex is
            // -1, so the result is 0, the same as when the control is missing.
            System.Windows.Controls.Control viewTypeProperty = resultControlsHolder_.GetProperty("selected_view_options");
            if ((viewTypeProperty != null))
            {
                int option = ((System.Windows.Controls.ComboBox)(viewTypeProperty)).SelectedIndex + 1;
                System.GC.KeepAlive(this);
                return option;
            }
            System.GC.KeepAlive(this);
            return 0;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetValueTypeName
        public string GetValueTypeName()
        {
            // Returns the displayed name itself rather than its id; null when the control is
            // missing or nothing is selected.
            System.Windows.Controls.Control valueProperty = resultControlsHolder_.GetProperty("selected_value_type");
            if ((valueProperty != null))
            {
                string valueProp = ((string)(((System.Windows.Controls.ComboBox)(valueProperty)).SelectedItem));
                System.GC.KeepAlive(this);
                return valueProp;
            }
            return null;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetValueTypeName2
        public string GetValueTypeName2()
        {
            // Same as GetValueTypeName but reads the second results holder, used for the second
            // result view.
            System.Windows.Controls.Control valueProperty = resultControlsHolder2_.GetProperty("selected_value_type");
            if ((valueProperty != null))
            {
                string valueProp = ((string)(((System.Windows.Controls.ComboBox)(valueProperty)).SelectedItem));
                System.GC.KeepAlive(this);
                return valueProp;
            }
            return null;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetViewType
        public virtual ResultsViewType GetViewType()
        {
            // An unselected combo box has index -1, which is cast to ResultsViewType as -1 rather
            // than RVT_NONE; RVT_NONE is returned only when the control does not exist.
            System.Windows.Controls.Control viewTypeProperty = resultControlsHolder_.GetProperty("selected_view_type");
            if ((viewTypeProperty != null))
            {
                int viewType = ((System.Windows.Controls.ComboBox)(viewTypeProperty)).SelectedIndex;
                System.GC.KeepAlive(this);
                return ((ResultsViewType)(viewType));
            }
            System.GC.KeepAlive(this);
            return ResultsViewType.RVT_NONE;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetRegionSize
        public int GetRegionSize()
        {
            // The region size comes from the result-view holder, not the results holder. Index 0
            // means size 1, index 2 means size 3; a missing control defaults to 1, while an empty
            // selection yields 0.
            System.Windows.Controls.Control viewTypeProperty = resultViewControlsHolder_.GetProperty("selected_region_size");
            if ((viewTypeProperty != null))
            {
                int resionSize = ((System.Windows.Controls.ComboBox)(viewTypeProperty)).SelectedIndex + 1;
                System.GC.KeepAlive(this);
                return resionSize;
            }
            System.GC.KeepAlive(this);
            return 1;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetDataType
        public int GetDataType()
        {
            // 1-based data type: the first item gives 1, and 0 means either no control or no
            // selection.
            System.Windows.Controls.Control dataTypeProperty = resultControlsHolder_.GetProperty("selected_data_type");
            if ((dataTypeProperty != null))
            {
                int dataType = ((System.Windows.Controls.ComboBox)(dataTypeProperty)).SelectedIndex + 1;
                System.GC.KeepAlive(this);
                return dataType;
            }
            System.GC.KeepAlive(this);
            return 0;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetModelingType
        public int GetModelingType()
        {
            // 1-based index into the modeling-type selector filled by SetModelingTypes, so its
            // meaning depends on the order in which labels were added there; 0 means no control or
            // no selection.
            System.Windows.Controls.Control modelingTypeProperty = resultControlsHolder_.GetProperty("selected_modeling_type");
            if ((modelingTypeProperty != null))
            {
                int modelingType = ((System.Windows.Controls.ComboBox)(modelingTypeProperty)).SelectedIndex + 1;
                System.GC.KeepAlive(this);
                return modelingType;
            }
            System.GC.KeepAlive(this);
            return 0;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPopulationGroup
        public int GetPopulationGroup()
        {
            // Inverse of SetPopulationGroups: a numeric entry returns its id, and the "all" entry
            // fails to parse and returns 0.
            System.Windows.Controls.Control groupProperty = resultControlsHolder_.GetProperty("selected_objects_group");
            if ((groupProperty != null))
            {
                System.Windows.Controls.ComboBox groupCtrl = ((System.Windows.Controls.ComboBox)(groupProperty));
                if ((groupCtrl.SelectedIndex >= 0))
                {
                    int groupVal = 0;
                    int.TryParse(groupCtrl.SelectedItem.ToString(), out groupVal);
                    System.GC.KeepAlive(this);
                    return groupVal;
                }
            }
            // Without a control or selection the result is also 0, so callers cannot tell "all
            // groups" apart from "no group selector".
            return 0;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetSliderValue
        public double GetSliderValue()
        {
            // The slider is read directly from the animation holder, and its position is returned
            // unscaled.
            double rc = animationControlsHolder_.GetSlider().Value;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetSliderMaxValue
        public double GetSliderMaxValue()
        {
            // Together with GetSliderValue this gives the position and the upper end of the
            // animation range.
            double rc = animationControlsHolder_.GetSlider().Maximum;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetUnitVectorLength
        public double GetUnitVectorLength()
        {
            // Reads the unit vector length as en-US text, so "0.5" is accepted and "0,5" falls
            // back to 1.0; a missing control also yields 1.0.
            double rc = 1.0;
            System.Windows.Controls.Control unitVecProperty = resultControlsHolder_.GetProperty("selected_unit_vector");
            if ((unitVecProperty != null))
            {
                System.Windows.Controls.TextBox unitVecCtrl = ((System.Windows.Controls.TextBox)(unitVecProperty));
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                // TryParse resets rc to 0 when parsing fails, hence the explicit reset to 1.0
                // below.
                if (!double.TryParse(unitVecCtrl.Text, System.Globalization.NumberStyles.Float, culture, out rc))
                {
                    rc = 1.0;
                }
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetUnitVectorLength2
        public double GetUnitVectorLength2()
        {
            // Same as GetUnitVectorLength but for the second results holder.
            double rc = 1.0;
            System.Windows.Controls.Control unitVecProperty = resultControlsHolder2_.GetProperty("selected_unit_vector");
            if ((unitVecProperty != null))
            {
                System.Windows.Controls.TextBox unitVecCtrl = ((System.Windows.Controls.TextBox)(unitVecProperty));
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                if (!double.TryParse(unitVecCtrl.Text, System.Globalization.NumberStyles.Float, culture, out rc))
                {
                    rc = 1.0;
                }
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetLogin
        public string GetLogin()
        {
            // These connection getters read the fields directly, without the null checks used by
            // GetSessionLkid, so the controls must exist before they are called; combo-box values
            // are read through Text, which also returns text the user typed in an editable box.
            string rc = this.m_LoginTbx.Text;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetHost
        public string GetHost()
        {
            string rc = this.m_ServerCbx.Text;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetTask
        public string GetTask()
        {
            string rc = this.m_TaskCbx.Text;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetReportHost
        public string GetReportHost()
        {
            string rc = this.m_ReportSolverCbx.Text;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetReportTask
        public string GetReportTask()
        {
            string rc = this.m_ReportTaskCbx.Text;
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetReportType
        public int GetReportType()
        {
            // Maps the report view selector to a report type code: index 1 gives 3, and every
            // other index, including -1 for no selection, gives 2.
            int rc = 2;
            if ((this.m_ReportViewCbx.SelectedIndex == 1))
            {
                rc = 3;
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetReportTemplate
        public string GetReportTemplate()
        {
            string rc;
            // Returns the selected template's text, or an empty string when no template is
            // selected.
            if ((m_ReportTemplateCbx.SelectedIndex >= 0))
            {
                rc = m_ReportTemplateCbx.SelectedItem.ToString();
            }
            else
            {
                rc = string.Empty;
            }
            System.GC.KeepAlive(this);
            return rc;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousValue
        public int GetPreviousValue()
        {
            // The previous-selection getters return fields as they are; NeedUpdateResults pairs
            // each of them with the matching live getter.
            return prevValue_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousValue2
        public int GetPreviousValue2()
        {
            return prevValue2_;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousViewType
        public ResultsViewType GetPreviousViewType()
        {
            return prevViewType_;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousViewType2
        public ResultsViewType GetPreviousViewType2()
        {
            return prevViewType2_;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousGroup
        public int GetPreviousGroup()
        {
            return prevGroup_;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousCase
        public int GetPreviousCase()
        {
            return prevCase_;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetPreviousModeling
        public int GetPreviousModeling()
        {
            return prevModeling_;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetImportedResults
        public Alviria.Revit.Ixnotec.FlatText.IxnotecModel GetImportedResults()
        {
            // Returns the model most recently stored by SetImportedResults, or whatever the field
            // held before the first import.
            return importedResults_;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.NeedUpdateResults
        public bool NeedUpdateResults()
        {
            // Results are redrawn when any of seven selections differs from its stored previous
            // value: modeling, case, both value types, both view types and population group. For
            // example, switching only the case from 1 to 2 makes the result true. Every live
            // getter reads its control again on each call, so this reflects the UI at the moment
            // of the call.
            if (((this.GetPreviousModeling() == this.GetModeling()) 
                        && ((this.GetPreviousCase() == this.GetCase()) 
                        && ((this.GetPreviousValue() == this.GetValueType()) 
                        && ((this.GetPreviousValue2() == this.GetValueType2()) 
                        && ((this.GetPreviousViewType() == this.GetViewType()) 
                        && ((this.GetPreviousViewType2() == this.GetViewType2()) 
                        && (this.GetPreviousGroup() == this.GetPopulationGroup()))))))))
            {
                return false;
            }
            return true;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetViewType2
        public ResultsViewType GetViewType2()
        {
            // Second-view counterpart of GetViewType with the same index-to-enum mapping,
            // including the -1 cast when nothing is selected.
            System.Windows.Controls.Control viewTypeProperty = resultControlsHolder2_.GetProperty("selected_view_type");
            if ((viewTypeProperty != null))
            {
                int viewType = ((System.Windows.Controls.ComboBox)(viewTypeProperty)).SelectedIndex;
                System.GC.KeepAlive(this);
                return ((ResultsViewType)(viewType));
            }
            System.GC.KeepAlive(this);
            return ResultsViewType.RVT_NONE;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetValueType2
        public int GetValueType2()
        {
            // Same lookup as GetValueType but against valueTypesMap2_, so the second selector's
            // names must be keys of that map; -1 when missing or unselected.
            System.Windows.Controls.Control valueProperty = resultControlsHolder2_.GetProperty("selected_value_type");
            if ((valueProperty != null))
            {
                System.Windows.Controls.ComboBox valueCtrl = ((System.Windows.Controls.ComboBox)(valueProperty));
                if ((valueCtrl.SelectedItem != null))
                {
                    string item = ((string)(valueCtrl.SelectedItem));
                    if (this.valueTypesMap2_.ContainsKey(item))
                    {
                        int valueProp = this.valueTypesMap2_[item];
                        System.GC.KeepAlive(this);
                        return valueProp;
                    }
                }
            }
            System.GC.KeepAlive(this);
            return -1;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetDataType2
        public int GetDataType2()
        {
            // 1-based data type of the second view; 0 for no control or no selection.
            System.Windows.Controls.Control dataTypeProperty = resultControlsHolder2_.GetProperty("selected_data_type");
            if ((dataTypeProperty != null))
            {
                int dataType = ((System.Windows.Controls.ComboBox)(dataTypeProperty)).SelectedIndex + 1;
                System.GC.KeepAlive(this);
                return dataType;
            }
            System.GC.KeepAlive(this);
            return 0;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetDisplayStyle2
        public int GetDisplayStyle2()
        {
            // 1-based display style of the second view, read from the key
            // "selected_display_style2"; 0 for no control or no selection.
            System.Windows.Controls.Control displayStyleProperty = resultControlsHolder2_.GetProperty("selected_display_style2");
            if ((displayStyleProperty != null))
            {
                int displayStyle = ((System.Windows.Controls.ComboBox)(displayStyleProperty)).SelectedIndex + 1;
                System.GC.KeepAlive(this);
                return displayStyle;
            }
            System.GC.KeepAlive(this);
            return 0;
        }

        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetActivePalette
        public string GetActivePalette()
        {
            // Returns the text of the selected palette; the palette name is later passed to
            // UpdatePalette, which looks it up by name in ScalesCfg.
            System.Windows.Controls.Control paletteProperty = resultControlsHolder_.GetProperty("selected_palette");
            if ((paletteProperty != null))
            {
                string paletteName = ((System.Windows.Controls.ComboBox)(paletteProperty)).SelectedItem.ToString();
                System.GC.KeepAlive(this);
                return paletteName;
            }
            System.GC.KeepAlive(this);
            return string.Empty;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.GetActivePalette2
        public string GetActivePalette2()
        {
            // Same as GetActivePalette but for the second results holder.
            System.Windows.Controls.Control paletteProperty = resultControlsHolder2_.GetProperty("selected_palette");
            if ((paletteProperty != null))
            {
                string paletteName = ((System.Windows.Controls.ComboBox)(paletteProperty)).SelectedItem.ToString();
                System.GC.KeepAlive(this);
                return paletteName;
            }
            System.GC.KeepAlive(this);
            return string.Empty;
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.UpdatePalette
        public void UpdatePalette(string paletteName)
        {
            // Redraws the primary view's colour scale using the primary min/max pair.
            UpdatePalette(resultControlsHolder_, paletteName, minMaxValue_);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.UpdatePalette
        public void UpdatePalette(ResultControlsHolder controlHolder, string paletteName, System.Tuple<double, double> minMax)
        {
            // Any existing "active_palette" control is removed first so the holder never contains
            // two scales under the same key when the new one is added at the end.
            if ((controlHolder.GetControl("active_palette") != null))
            {
                controlHolder.RemoveControl("active_palette");
            }
            // The scale definition is fetched from the ScalesCfg singleton by name; its settings
            // are copied onto a new control by numeric casts, so the configuration's numeric
            // values must match the WPF enums they are cast to.
            Scale scale = ScalesCfg.Instance.GetScale(paletteName);
            Alviria.WPF.ColorScaleControl scaleCtrl = new Alviria.WPF.ColorScaleControl();
            scaleCtrl.MarksCount = scale.NumberOfUniformScaleMarks;
            scaleCtrl.ScaleType = ((Alviria.WPF.ColorScaleType)(scale.Type2));
            scaleCtrl.ScaleDirection = ((Alviria.WPF.ColorScaleDirection)(scale.ScaleDirection));
            scaleCtrl.MarksStyle = ((Alviria.WPF.ColorScaleMarksDisplayStyle)(scale.Type1));
            scaleCtrl.MarksType = ((Alviria.WPF.ColorScaleMarksType)(scale.MarkType));
            double max = minMax.Item2;
            double min = minMax.Item1;
            // SetRange receives the lower bound first: for minMax (0.0, 100.0) the scale runs from
            // 0 to 100.
            scaleCtrl.SetRange(min, max);
            // Colour stops are added in ascending key order because Colors is a SortedDictionary
            // keyed by position on the scale.
            System.Collections.Generic.SortedDictionary<double, System.Windows.Media.Color>.Enumerator val = scale.Colors.GetEnumerator();
            while (val.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<double, System.Windows.Media.Color> color = val.Current;
                System.Windows.Media.Color netColor;
                byte blue = color.Value.B;
                byte green = color.Value.G;
                byte red = color.Value.R;
                // Only red, green and blue are copied; Color.FromRgb makes the colour fully
                // opaque, so any transparency in the configured stop is dropped.
                netColor = System.Windows.Media.Color.FromRgb(red, green, blue);
                scaleCtrl.AddColor(color.Key, netColor);
            }
            // Update is called after all marks, range and colours are set, so the control draws
            // once with the complete configuration before it is placed in the holder.
            scaleCtrl.Update();
            controlHolder.AddControl("active_palette", scaleCtrl);
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.UpdatePalette2
        public void UpdatePalette2(string paletteName)
        {
            // Second-view counterpart: draws into resultControlsHolder2_ with minMaxValue2_.
            UpdatePalette(resultControlsHolder2_, paletteName, minMaxValue2_);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnReportTemplateImportButtonClick
        protected void OnReportTemplateImportButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each button handler follows the same pattern: fetch the registered external event
            // handler, store a numbered request in it, and raise its event so Revit runs the work
            // later in an API context. If no handler of that type is registered, the click does
            // nothing.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                // The panel itself is passed as the request argument so the handler can read the
                // template selection through this panel's getters.
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ImportTemplateToPyrotextModel, this);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnReportShowButtonClick
        protected void OnReportShowButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Showing the report goes to the results display handler with no argument, unlike
            // report creation, which goes to the solver handler.
            Alviria.Revit.ExternalEvents.Handlers.ResultsDisplayExternalEventHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.ResultsDisplayExternalEventHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.ShowReport, null);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnReportCreateButtonClick
        protected void OnReportCreateButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Report creation passes this panel, from which the solver side can read values such
            // as report host, task, type and template through the getters above.
            Alviria.Revit.ExternalEvents.Handlers.SolverExternalEventHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.SolverExternalEventHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)SolverExternalEventHandler.RequestIds.CreateModelReport, this);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnImportImageButtonClick
        protected void OnImportImageButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Image import and the other document-panel requests below carry no argument; whatever
            // they need is gathered by the handler itself.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ImportImageToPyrotextModel);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnMacroButtonClick
        protected void OnMacroButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues the macro import request on the same document-panel handler.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ImportMacro);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnTagButtonClick
        protected void OnTagButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues the tag editing request; the button only schedules work and returns
            // immediately.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.EditTags);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnLayoutButtonClick
        protected void OnLayoutButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues the layout request on the document-panel handler.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.SetLayout);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnCopyStructureButtonClick
        protected void OnCopyStructureButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues copying of the model structure on the document-panel handler.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.CopyPyrotextModelStructure);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnEditTitulButtonClick
        protected void OnEditTitulButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues editing of the title request on the document-panel handler.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.EditTitul);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnCalcButtonClick
        protected void OnCalcButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // The calculation request goes to the solver handler without passing the panel, in
            // contrast to report creation.
            Alviria.Revit.ExternalEvents.Handlers.SolverExternalEventHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.SolverExternalEventHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)SolverExternalEventHandler.RequestIds.CreateModelCalculationResults);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnTypeTextButtonClick
        protected void OnTypeTextButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues selection of a type text file on the document-panel handler.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.SelectTypeTextFile);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnImportButtonClick
        protected void OnImportButtonClick(object sender, System.Windows.RoutedEventArgs e)
        { 
            // Queues the results import request; once results have been read, SetImportedResults
            // is the entry point that fills this panel's selectors.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.ImportResults);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnOpenCaseFolderButtonClick
        protected void OnOpenCaseFolderButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues opening of the case folder on the document-panel handler.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.OpenCaseFolder);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnLoadResultsButtonClick
        protected void OnLoadResultsButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Queues loading of results, which is separate from ImportResults above and uses its
            // own request id.
            Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.DockableManagePaneRequestHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)DockableManagePaneRequestHandler.RequestIds.LoadResults);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnRefreshButtonClick
        protected void OnRefreshButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Refresh passes the panel so the display handler can read the current selections and
            // use NeedUpdateResults to decide whether a redraw is needed.
            Alviria.Revit.ExternalEvents.Handlers.ResultsDisplayExternalEventHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.ResultsDisplayExternalEventHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.RefreshResults, this);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
        
        // Alviria.Revit.Ixnotec.AnalysisManagePanel.OnSelectRegionButtonClick
        protected void OnSelectRegionButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Region selection also passes the panel, giving the handler access to settings such
            // as GetRegionSize.
            Alviria.Revit.ExternalEvents.Handlers.ResultsDisplayExternalEventHandler handler = Alviria.Revit.ExternalEvents.Services.ExternalEventService.Instance.GetEventHandler<Alviria.Revit.ExternalEvents.Handlers.ResultsDisplayExternalEventHandler>();
            if ((handler != null))
            {
                handler.Request.Make((int)ResultsDisplayExternalEventHandler.RequestIds.SelectRegion, this);
                handler.Event.Raise();
            }
            System.GC.KeepAlive(this);
        }
    }
}
