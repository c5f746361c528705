/*
 * Builds a collapsible WPF palette section: an expander holding a dock panel whose first child is
 * a two-column grid, plus a combo box filled with the names of the configured scales. Controls
 * added later are kept in a name-keyed dictionary that mirrors the dock panel's children, so
 * adding, fetching and removing all go through one key. Update rebuilds the color scale legend for
 * a scale id from the named palette's settings and a min/max range. Changing the combo box
 * selection notifies the parent panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Alviria.Revit.Utils;
using ZenveRix;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Alviria.Revit.Ixnotec
{
    public class PaletteControlsHolder
    {
        /// <summary>
        /// Keys are control names and each value is also a child of m_Panel, so the dictionary and
        /// the panel must change together.
        /// </summary>
        Dictionary<string, UIElement> controls_ = new Dictionary<string, UIElement>();
        IManagePanel parent_ = null;
        RevitStyleExpander m_Expander = null;
        DockPanel m_Panel = null;
        Grid m_PalettePropertyGrid = null;
        ComboBox m_ActivePaletteCbx = null;
        public string Title { get => title_; set => title_ = value; }
        string title_;
        /// <summary>
        /// parent must not be null: its arrow images are read while the expander is built, and it
        /// is told of every selection change.
        /// </summary>
        public PaletteControlsHolder(IManagePanel parent, string title)
        {
            parent_ = parent;
            title_ = title;
            // InitializeComponent creates the controls that Setup then configures, so this order
            // is required.
            InitializeComponent();
            Setup();
        }
        void InitializeComponent()
        {
            var t = title_;
            m_Expander= new RevitStyleExpander(t, parent_.ArrowUpImage, parent_.ArrowDownImage);

            m_Panel = new DockPanel();

            m_PalettePropertyGrid = new Grid();

            m_ActivePaletteCbx = ManagePanelUtils.CreateCombobox();
            GC.KeepAlive(this); 
        }
        void Setup()
        {
            m_Panel.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            m_Panel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            m_PalettePropertyGrid.ColumnDefinitions.Add(new ColumnDefinition());
            m_PalettePropertyGrid.ColumnDefinitions.Add(new ColumnDefinition());
            
            m_ActivePaletteCbx.Background = Brushes.White;
            // The handler is attached before items are added, so selecting index 0 below already
            // notifies the parent during construction.
            m_ActivePaletteCbx.SelectionChanged += OnSelectionChanged;
            foreach (var s in ScalesCfg.Instance.Scales)
            {
                string name = s.Name;
                m_ActivePaletteCbx.Items.Add(name);
            }

            // With no configured scales the box stays empty and ActivePalette returns an empty
            // string.
            if (m_ActivePaletteCbx.Items.Count > 0)
            {
                m_ActivePaletteCbx.SelectedIndex = 0;
            }

            m_Panel.Children.Add(m_PalettePropertyGrid);
            m_Expander.Children.Add(m_Panel);
            
            GC.KeepAlive(this);

        }
        public void AddControl(string name, UIElement control)
        {
            // A duplicate name is ignored: the first control stays and the new one is never shown.
            if(!controls_.ContainsKey(name))
            {
                controls_.Add(name,control);
                m_Panel.Children.Add(control);
            }
            GC.KeepAlive(this);
        }
        public UIElement GetControl(string name)
        {
            m_Panel.UpdateLayout();
            if (controls_.ContainsKey(name))
            {
                var o = controls_[name];
                GC.KeepAlive(this);
                return o;
            }
            GC.KeepAlive(this);
            return null;
        }
        public void RemoveControl(string name)
        {
            if (controls_.ContainsKey(name))
            {
                m_Panel.Children.Remove(controls_[name]);
                controls_.Remove(name);
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Compares each item's text with name and selects the first match; if nothing matches, the
        /// selection is left as it was.
        /// </summary>
        public void SelectActivePalette(string name)
        {
            for (int i = 0; i < m_ActivePaletteCbx.Items.Count; i++)
            {
                if (m_ActivePaletteCbx.Items[i].ToString() == name)
                {
                    m_ActivePaletteCbx.SelectedIndex = i;
                    break;
                }
            }
            GC.KeepAlive(this);
        }
        public void Update(int scaleId, string paletteName, string valueName, Tuple<double,double> minMax)
        {
            // Any earlier legend for this scale id is removed first, so at most one legend per id
            // is shown.
            if(GetControl(scaleId.ToString())!= null)
            {
                RemoveControl(scaleId.ToString());
            }

            // A null range or equal bounds, e.g. (5, 5), builds no legend, so after the removal
            // above nothing is shown for this id.
            if(minMax != null && (minMax.Item1- minMax.Item2) != 0)
            {
                var scale = ScalesCfg.Instance.GetScale(paletteName);
                var colorScaleConrol = new WPF.ColorScaleControl();
                colorScaleConrol.Title = valueName;
                colorScaleConrol.MarksCount = scale.NumberOfUniformScaleMarks;
                // These enum values are cast from the scale's numeric fields, so the numbering on
                // both sides must match.
                colorScaleConrol.ScaleType = (WPF.ColorScaleType)scale.Type2;
                colorScaleConrol.ScaleDirection = (WPF.ColorScaleDirection)scale.ScaleDirection;
                colorScaleConrol.MarksStyle = (WPF.ColorScaleMarksDisplayStyle)scale.Type1;
                colorScaleConrol.MarksType = (WPF.ColorScaleMarksType)scale.MarkType;

                double maxVal = minMax.Item2;
                double minVal = minMax.Item1;
                colorScaleConrol.SetRange(minVal, maxVal);
                // Each entry maps a position key to a color; only R, G and B are copied, so every
                // color is fully opaque.
                foreach(var pointColor in scale.Colors)
                {
                    byte b = pointColor.Value.B;
                    byte g = pointColor.Value.G;
                    byte r = pointColor.Value.R;
                    System.Windows.Media.Color c = System.Windows.Media.Color.FromRgb(r, g, b);
                    colorScaleConrol.AddColor(pointColor.Key, c);
                }

                colorScaleConrol.Update();

                // Keyed by the id's text, e.g. 7 becomes "7", the same key used for the removal
                // above.
                AddControl(scaleId.ToString(), colorScaleConrol);
            }
            GC.KeepAlive(this);
        }
        public string ActivePalette
        {
            get 
            {
                
                // A SelectedIndex of -1 means no item is selected.
                if (m_ActivePaletteCbx.SelectedIndex >= 0)
                {
                     var o = m_ActivePaletteCbx.SelectedItem.ToString();
                    GC.KeepAlive(this);
                    return o;
                }
                GC.KeepAlive(this);
                return String.Empty; 
            }
        }
        /// <summary>
        /// Passes this holder so the parent can read ActivePalette.
        /// </summary>
        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            parent_.ChildStateChanged(this);
        }

        public RevitStyleExpander Control => m_Expander;
    }
}
