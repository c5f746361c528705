/*
 * Shows a window for editing the slice table held by a CalculationManagePanel. It builds a grid
 * with a header in row 0 and one data row per slice, each row holding six controls. The controls
 * are kept in a dictionary whose keys join a column name with the grid row, so later reads and
 * highlighting find a row's controls by index. Clicking a row's controls marks it as selected.
 * Delete re-keys the dictionary and rebuilds the whole window from the remaining rows. Save reads
 * every row back into SliceInfo objects and writes them to the panel, together with transparency,
 * visualisation method and the three checkbox flags. The meshes button toggles mesh drawing on the
 * panel at once, without waiting for save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

using Alviria.Revit.Utils;

namespace Alviria.Revit.Ixnotec.Dialogs
{
    /**
     * Interface to the Sections tabs.
     */
    public class SliceTableDialog : Window
    {

        /// <summary>
        /// Grid row of the highlighted slice. The header is row 0 and data rows start at 1, so -1
        /// means nothing is selected; DeleteSlice acts only when this is above 0.
        /// </summary>
        private int SELECTEDROW = -1;

        /// <summary>
        /// Transparency read from the panel when the dialog opens. SaveSlices falls back to it when
        /// the typed text is not an integer, and a rebuild shows this value again.
        /// </summary>
        private int transparency_value = 0;
        /// <summary>
        /// Visualisation method, 0 or 1, set by OnChecked and passed to the panel unchanged on
        /// save.
        /// </summary>
        private int vismethod_value = 0;

        /// <summary>
        /// These three flags mirror the checkboxes through their Checked and Unchecked handlers, so
        /// a window rebuild restores the boxes from them.
        /// </summary>
        private bool FillSlice = false;
        private bool MeshContour = false;
        private bool SliceContour = false;

        private System.Windows.Controls.TextBox TRANSPARENCY = null;
        private System.Windows.Controls.TextBox AUTOCELL = null;
        private Grid m_SliceTablePropertyGrid = null;
        private RadioButton rb1 = null;
        private RadioButton rb2 = null;

        /// <summary>
        /// Maps keys such as "slice_coord_3" to the control in that column of grid row 3. Suffixes
        /// must run from 1 to RowDefinitions.Count - 1 with no gaps, because every loop over the
        /// table indexes the dictionary directly.
        /// </summary>
        private Dictionary<string, UIElement> controls_ = null;
        private CalculationManagePanel panel = null;

        /**
         * Constructor.
         * @param list A collection of the Section records from the Section Table.
         */
        public SliceTableDialog( List<SliceInfo> list, CalculationManagePanel p )
        {
            // The panel's getters are called before the null-checked field is stored, so the
            // constructor needs a non-null panel.
            transparency_value = p.GetTransparency();
            vismethod_value = p.GetVisMethod();
            panel = p;

            MeshContour = p.GetMeshContour();
            SliceContour = p.GetSliceContour();
            FillSlice = p.GetFillSlice();

            // Must come after the flags and values are read, since the window builds its
            // checkboxes and transparency box from these fields.
            InitializeComponent( list );
        }

        /// <summary>
        /// Add all Slices from the Slice Table to the PropertyGrid.
        /// Populate the controls_ dict.
        /// </summary>
        /// <param name="rowIndex">The desired Y-index of the Grid.</param>
        /// <param name="slice">An object holding the values of the slices.</param>
        private void AddRecordInSliceTable( int rowIndex, SliceInfo slice )
        {
            bool vis = true;

            var col = slice.Number;
            var slice_display = slice.SliceDisplay;
            var slice_type = slice.SliceType;
            var slice_value = slice.SliceValue;
            var slice_section = slice.SliceSection;
            var slice_coord = slice.SliceCoord;

            // Each call appends one row definition, so callers pass rowIndex equal to the row
            // count before the call; this keeps the dictionary suffix and the grid row in step.
            m_SliceTablePropertyGrid.RowDefinitions.Add(new RowDefinition());

            var number = Utils.ManagePanelUtils.CreateTextbox();
            // The number is read-only because AddSlice and GetSlicesFromTable parse it with
            // Convert.ToInt32, which throws on non-numeric text.
            number.Text = "" + (col);
            number.IsReadOnly = true;
            number.SelectionChanged += new RoutedEventHandler(this.OnSliceTableSelectionChanged);
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, number, rowIndex, 0);
            controls_.Add("slice_number_" + rowIndex, number);

            var view = Utils.ManagePanelUtils.CreateCombobox();
            view.Items.Add(StringConstants.CTD_SLICE_CB_VIEW_YES);
            view.Items.Add(StringConstants.CTD_SLICE_CB_VIEW_NO);
            // Index 0 means the slice is displayed and 1 means hidden; GetSlicesFromTable maps it
            // back with viewOpt == 0.
            view.SelectedIndex = (slice_display == vis) ? 0 : 1;


            view.DropDownOpened += new EventHandler(OnDropDownOpened);
            view.SelectionChanged += new SelectionChangedEventHandler(OnSliceTableSelectionChanged2);
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, view, rowIndex, 1);
            controls_.Add("slice_view_" + rowIndex, view);

            var value = Utils.ManagePanelUtils.CreateCombobox();
            value.Items.Add(StringConstants.CTD_SLICE_CB_VALUE_PROJECTION);
            value.Items.Add(StringConstants.CTD_SLICE_CB_VALUE_APPROXIMATION);
            // The stored SliceValue is used directly as an item index: 0 for projection, 1 for
            // approximation. SliceType below works the same way.
            value.SelectedIndex = slice_value;


            value.DropDownOpened += new EventHandler(OnDropDownOpened);
            value.SelectionChanged += new SelectionChangedEventHandler(OnSliceTableSelectionChanged2);
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, value, rowIndex, 2);
            controls_.Add("slice_value_" + rowIndex, value);

            var type = Utils.ManagePanelUtils.CreateCombobox();
            type.Items.Add(StringConstants.CTD_SLICE_CB_TYPE_GLOBAL);
            type.Items.Add(StringConstants.CTD_SLICE_CB_TYPE_LOCAL);
            type.SelectedIndex = slice_type;


            type.DropDownOpened += new EventHandler(OnDropDownOpened);
            type.SelectionChanged += new SelectionChangedEventHandler(OnSliceTableSelectionChanged2);
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, type, rowIndex, 3);
            controls_.Add("slice_type_" + rowIndex, type);

            var section = Utils.ManagePanelUtils.CreateCombobox();
            section.Items.Add("X");
            section.Items.Add("Y");
            section.Items.Add("Z");
            // Section index 0, 1 or 2 selects the X, Y or Z axis.
            section.SelectedIndex = slice_section;


            section.DropDownOpened += new EventHandler(OnDropDownOpened);
            section.SelectionChanged += new SelectionChangedEventHandler(OnSliceTableSelectionChanged2);
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, section, rowIndex, 4);
            controls_.Add("slice_section_" + rowIndex, section);

            var coord = Utils.ManagePanelUtils.CreateTextbox();
            // The coordinate stays editable, and its text is parsed only when the table is read
            // back.
            coord.Text = "" + slice_coord;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, coord, rowIndex, 5);
            coord.SelectionChanged += new RoutedEventHandler(this.OnSliceTableSelectionChanged);
            controls_.Add("slice_coord_" + rowIndex, coord);
        }

        /// <summary>
        /// Creates the Slice Tab settings panel UI.
        /// </summary>
        /// <param name="list">The slices to show in the table.</param>
        private void InitializeComponent(List<SliceInfo> list)
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Topmost = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Title = string.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.CTD_SLICE_TITLE);

            StackPanel stackPanel = new StackPanel();

            m_SliceTablePropertyGrid = new Grid();

            for (uint i = 0; i < 6; i++)
            {
                m_SliceTablePropertyGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            m_SliceTablePropertyGrid.RowDefinitions.Add(new RowDefinition());

            var number_h = Utils.ManagePanelUtils.CreateTextbox();
            number_h.Text = StringConstants.CTD_SLICE_NUMBER_LABEL;
            number_h.IsReadOnly = true;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, number_h, 0, 0);

            var view_h = Utils.ManagePanelUtils.CreateTextbox();
            view_h.IsReadOnly = true;
            view_h.Text = StringConstants.CTD_SLICE_VIEW_LABEL;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, view_h, 0, 1);

            var value_h = Utils.ManagePanelUtils.CreateTextbox();
            value_h.IsReadOnly = true;
            value_h.Text = StringConstants.CTD_SLICE_VALUE_LABEL;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, value_h, 0, 2);

            var type_h = Utils.ManagePanelUtils.CreateTextbox();
            type_h.IsReadOnly = true;
            type_h.Text = StringConstants.CTD_SLICE_TYPE_LABEL;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, type_h, 0, 3);

            var section_h = Utils.ManagePanelUtils.CreateTextbox();
            section_h.IsReadOnly = true;
            section_h.Text = StringConstants.CTD_SLICE_SECTION_LABEL;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, section_h, 0, 4);

            var coord_h = Utils.ManagePanelUtils.CreateTextbox();
            coord_h.IsReadOnly = true;
            coord_h.Text = StringConstants.CTD_SLICE_COORD_LABEL;
            Utils.ManagePanelUtils.AddGridChild(m_SliceTablePropertyGrid, coord_h, 0, 5);

            int row = 1;
            int num = 0;
            controls_ = new Dictionary<string, UIElement>();
            if (list != null && list.Count > 0)
            {
                /* Add the Slice Table records to the PropertyGrid. */
                foreach (SliceInfo slice in list)
                {


                    int tempN = slice.Number;
                    if (tempN > num) num = tempN;

                    AddRecordInSliceTable(row, slice);
                    row++;
                }
            }

            stackPanel.Children.Add(m_SliceTablePropertyGrid);

            StackPanel autocell_panel = new StackPanel();
            autocell_panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

            Thickness noborders = new Thickness();
            noborders.Bottom = 0;
            noborders.Left = 0;
            noborders.Top = 0;
            noborders.Right = 0;

            TextBox transparency_v = Utils.ManagePanelUtils.CreateTextbox();
            transparency_v.BorderThickness = noborders;
            transparency_v.Text = StringConstants.CTD_SLICE_TRANSPARENCY_LABEL;
            autocell_panel.Children.Add(transparency_v);

            TextBox transparency = Utils.ManagePanelUtils.CreateTextbox();
            TRANSPARENCY = transparency;
            transparency.Text = "" + transparency_value;
            autocell_panel.Children.Add(TRANSPARENCY);

            StackPanel vismethod_panel = new StackPanel();
            vismethod_panel.Orientation = System.Windows.Controls.Orientation.Horizontal;


            TextBox autocell = Utils.ManagePanelUtils.CreateTextbox();
            autocell.BorderThickness = noborders;
            autocell.Text = StringConstants.CTD_SLICE_AUTOCELL_LABEL;
            vismethod_panel.Children.Add(autocell);


            TextBox autocell_len = Utils.ManagePanelUtils.CreateTextbox();
            AUTOCELL = autocell_len;
            AUTOCELL.Text = "" + 0.25;
            vismethod_panel.Children.Add(AUTOCELL);


            CheckBox fillColor = new CheckBox();
            fillColor.Content = StringConstants.CTD_SLICE_FILLCOLOR_CB;
            fillColor.IsChecked = FillSlice;
            fillColor.Checked += new RoutedEventHandler(this.OnCheckedFillColor);
            fillColor.Unchecked += new RoutedEventHandler(this.OnCheckedFillColor);
            vismethod_panel.Children.Add(fillColor);


            CheckBox SliceContourCheck = new CheckBox();
            SliceContourCheck.Content = StringConstants.CTD_SLICE_SLICECONTOUR_CB;
            SliceContourCheck.IsChecked = SliceContour;
            SliceContourCheck.Checked += new RoutedEventHandler(this.OnCheckedSliceContour);
            SliceContourCheck.Unchecked += new RoutedEventHandler(this.OnCheckedSliceContour);
            vismethod_panel.Children.Add(SliceContourCheck);



            CheckBox MeshContourCheck = new CheckBox();
            MeshContourCheck.Content = StringConstants.CTD_SLICE_MESHCONTOUR_CB;
            MeshContourCheck.IsChecked = MeshContour;
            MeshContourCheck.Checked += new RoutedEventHandler(this.OnCheckedMeshContour);
            MeshContourCheck.Unchecked += new RoutedEventHandler(this.OnCheckedMeshContour);
            vismethod_panel.Children.Add(MeshContourCheck);

            stackPanel.Children.Add(autocell_panel);
            stackPanel.Children.Add(vismethod_panel);

            var addButton = new Button();
            addButton.Content = StringConstants.CTD_ADD_SLICE_BTN_TOOLTIP;
            addButton.Click += new RoutedEventHandler(this.AddSlice);
            addButton.Margin = new Thickness(2, 2, 2, 2);

            var delButton = new Button();
            delButton.Content = StringConstants.CTD_DELETE_SLICE_BTN_TOOLTIP;
            delButton.Click += new RoutedEventHandler(this.DeleteSlice);
            delButton.Margin = new Thickness(2, 2, 2, 2);

            var meshes = new Button();
            meshes.Content = StringConstants.CTD_SLICE_MESHES_BTN;
            meshes.Click += new RoutedEventHandler(this.Meshes);
            meshes.Margin = new Thickness(2, 2, 2, 2);

            var saveButton = new Button();
            saveButton.Content = StringConstants.CTD_SLICE_SAVE_BTN_TOOLTIP;
            saveButton.Click += new RoutedEventHandler(this.SaveSlices);
            saveButton.Margin = new Thickness(2, 2, 2, 2);

            var buttons = new[] { addButton, delButton, meshes, saveButton };
            var paneGrid = Utils.ManagePanelUtils.CreateButtonsGrid(buttons);

            stackPanel.Children.Add(paneGrid);

            Content = stackPanel;
        }

        /**
         * Save all Slice Table items to the CalculationManagePanel
         */
        private void SaveSlices(object sender, RoutedEventArgs e)
        {
            // The rows are read before the null check, so a bad row number fails even when there
            // is no panel.
            List<SliceInfo> slices = GetSlicesFromTable();

            if (panel != null)
            {
                panel.SetSliceInfos(slices);

                int temp;
                // Example: "150" is clamped to 100 and "-5" to 0, while "abc" keeps the value
                // loaded at open.
                if (!int.TryParse(TRANSPARENCY.Text, out temp)) temp = transparency_value;
                if (temp < 0) temp = 0;
                else if (temp > 100) temp = 100;
                panel.SetTransparency(temp);

                panel.SetVisMethod(vismethod_value);
                panel.SetFillSlice(FillSlice);
                panel.SetMeshContour(MeshContour);
                panel.SetSliceContour(SliceContour);

                // The window closes only when a panel exists, after every setting has been pushed
                // to it.
                Close();
            }
        }

        private void AddSlice(object sender, RoutedEventArgs e)
        {
            // The count includes the header row, so the data rows are 1 to row_count - 1.
            int row_count = m_SliceTablePropertyGrid.RowDefinitions.Count;

            int num = 0;

            if (row_count > 1)
            {
                for (int i = 1; i < row_count; ++i)
                {
                    int tempN = Convert.ToInt32(((TextBox)controls_["slice_number_" + i]).Text);
                    if (tempN > num) num = tempN;
                }
            }
            SliceInfo slice = new SliceInfo();
            // The new number is one above the largest existing number, not the row count. For
            // numbers 1, 4 and 2 the new slice gets 5; with no rows it gets 1.
            slice.Number = num + 1;
            slice.SliceDisplay = true;
            slice.SliceType = 0;
            slice.SliceSection = 0;
            slice.SliceCoord = 0;
            slice.SliceValue = 0;
            // row_count is exactly the index of the next free grid row, and AddRecordInSliceTable
            // adds the row definition for it.
            AddRecordInSliceTable(row_count, slice);
        }

        private void DeleteSlice(object sender, RoutedEventArgs e)
        {
            int selected = SELECTEDROW;
            // Row 0 is the header and -1 means nothing is selected, so both are ignored.
            if (selected > 0)
            {
                int row_count = m_SliceTablePropertyGrid.RowDefinitions.Count;

                for (int i = 1; i < row_count; ++i)
                {
                    ((TextBox)controls_["slice_number_" + i]).Background = Brushes.White;
                    ((TextBox)controls_["slice_coord_" + i]).Background = Brushes.White;

                    SELECTEDROW = -1;
                }

                var temp = new Dictionary<string, UIElement>(controls_);
                controls_.Clear();

                // Rows above the selection keep their keys, rows below move up one, and the
                // selected row's controls are dropped. With four rows and row 2 selected, the new
                // keys 1, 2, 3 come from the old keys 1, 3, 4.
                for (int i = 1; i < row_count; ++i)
                {
                    if (i < selected) AddRecordsInDict(i, i, temp);
                    else if (i > selected) AddRecordsInDict(i - 1, i, temp);
                }


                // Removing one definition makes the row count match the re-keyed dictionary, so
                // GetSlicesFromTable reads one row fewer.
                m_SliceTablePropertyGrid.RowDefinitions.RemoveAt(0);

                List<SliceInfo> list = GetSlicesFromTable();
                // The whole window is rebuilt from the remaining slices, with a new grid and
                // dictionary. This also lines up each control's Grid.Row with its new key.
                InitializeComponent(list);

            }
        }

        private void Meshes(object sender, RoutedEventArgs e)
        {
            if (panel != null)
            {
                // Each click flips the panel's flag and calls the matching draw or hide method, so
                // the panel state and the drawing stay paired.
                if (panel.DrawMeshes_check == true)
                {
                    panel.DrawMeshes_check = false;
                    panel.HideMeshes();
                }
                else
                {
                    panel.DrawMeshes_check = true;
                    panel.DrawMeshes();
                }
            }
        }

        private List<SliceInfo> GetSlicesFromTable()
        {
            int row_count = m_SliceTablePropertyGrid.RowDefinitions.Count;


            var slices = new List<SliceInfo>();

            // Starts at 1 to skip the header row.
            for (int i = 1; i < row_count; ++i)
            {

                int number = Convert.ToInt32(((TextBox)controls_["slice_number_" + i]).Text);

                int viewOpt = ((ComboBox)controls_["slice_view_" + i]).SelectedIndex;

                int slice_value = ((ComboBox)controls_["slice_value_" + i]).SelectedIndex;

                int slice_type = ((ComboBox)controls_["slice_type_" + i]).SelectedIndex;

                int slice_section = ((ComboBox)controls_["slice_section_" + i]).SelectedIndex;

                double slice_coord;
                // If parsing fails, TryParse leaves slice_coord at 0, so bad text saves as
                // coordinate 0.
                double.TryParse(((TextBox)controls_["slice_coord_" + i]).Text, out slice_coord);



                SliceInfo slice = new SliceInfo();
                slice.Number = number;
                // Only the first item, meaning display, counts as true; index 1 or no selection
                // (-1) gives false.
                slice.SliceDisplay = viewOpt == 0;
                slice.SliceType = slice_type;
                slice.SliceValue = slice_value;
                slice.SliceSection = slice_section;
                slice.SliceCoord = slice_coord;
                slices.Add(slice);
            }

            return slices;
        }

        private void OnSliceTableSelectionChanged(object sender, RoutedEventArgs e)
        {
            SelectionChangedContent(sender);
        }

        private void OnSliceTableSelectionChanged2(object sender, SelectionChangedEventArgs args)
        {
            SelectionChangedContent(sender);
        }

        private void OnDropDownOpened(object sender, EventArgs args)
        {
            SelectionChangedContent(sender);
        }

        private void OnChecked(object sender, RoutedEventArgs e)
        {
            // Makes the two radio buttons exclusive by clearing the other one by hand. rb1 sets
            // method 0 and rb2 sets method 1.
            if (sender == rb1)
            {
                rb2.IsChecked = false;
                vismethod_value = 0;
            }
            else if (sender == rb2)
            {
                rb1.IsChecked = false;
                vismethod_value = 1;
            }
        }

        private void SelectionChangedContent(object sender)
        {
            // Only data-row controls have these handlers, so the row here is at least 1 and the
            // row's keys exist.
            int row = Grid.GetRow((UIElement)sender);
            SELECTEDROW = row;

            int count = m_SliceTablePropertyGrid.RowDefinitions.Count;

            for (int i = 1; i < count; ++i)
            {
                ((TextBox)controls_["slice_number_" + i]).Background = Brushes.White;
                ((TextBox)controls_["slice_coord_" + i]).Background = Brushes.White;
            }


            ((TextBox)controls_["slice_number_" + row]).Background = Brushes.LightGray;
            ((TextBox)controls_["slice_coord_" + row]).Background = Brushes.LightGray;
        }

        private void AddRecordsInDict(int i, int j, Dictionary<string, UIElement> controls_copy)
        {
            // Copies the six controls stored under old row j to new key i without changing their
            // Grid.Row; DeleteSlice relies on a full rebuild afterwards.
            controls_.Add("slice_number_" + i, controls_copy["slice_number_" + j]);
            controls_.Add("slice_view_" + i, controls_copy["slice_view_" + j]);
            controls_.Add("slice_type_" + i, controls_copy["slice_type_" + j]);
            controls_.Add("slice_value_" + i, controls_copy["slice_value_" + j]);
            controls_.Add("slice_section_" + i, controls_copy["slice_section_" + j]);
            controls_.Add("slice_coord_" + i, controls_copy["slice_coord_" + j]);
        }

        private void OnCheckedFillColor(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate box (null) counts as false; the
            // same applies in the other two checkbox handlers.
            if (((CheckBox)sender).IsChecked == true)
            {
                FillSlice = true;
            }
            else
            {
                FillSlice = false;
            }
        }

        private void OnCheckedSliceContour(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked == true)
            {
                SliceContour = true;
            }
            else
            {
                SliceContour = false;
            }
        }

        private void OnCheckedMeshContour(object sender, RoutedEventArgs e)
        {
            if (((CheckBox)sender).IsChecked == true)
            {
                MeshContour = true;
            }
            else
            {
                MeshContour = false;
            }
        }
    }
}
