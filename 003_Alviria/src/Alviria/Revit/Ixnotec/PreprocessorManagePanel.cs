/*
 * Builds a dockable WPF pane for running a preprocessing script: a parameters section with a
 * script list and a keys box, a run button, a progress section and a read-only log. Clicking run
 * queues a Revit external event, and the handler can then read the chosen script and the keys
 * through GetTask and GetKeys and report through the holders this panel exposes. LogControlsHolder
 * marshals every write onto the log box's dispatcher thread, so it can be called from any thread.
 * ResultControlsHolder keeps named controls and property rows in dictionaries and ignores names
 * that are already present.
 */
using ZenveRix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// The pane id and name are stored in base-class fields before the controls are built, and the
    /// four sections are stacked in the order params, buttons, progress, log.
    /// </summary>
    public class PreprocessorManagePanel : IManagePanel
    {
        /// <summary>
        /// Created once in InitializeComponent and handed out through GetLogControlsHolder so other
        /// code can write to this panel's log.
        /// </summary>
        private LogControlsHolder logControlsHolder_;
        private ProgressControlsHolder progressControlsHolder_;

        #region ParamsUi
        private RevitStyleExpander m_ParamsExpander = null;  // expander control
        private StackPanel m_ParamsPanel = null; // stack panel
        private Grid m_ParamsPropertyGrid = null; // property grid
        private ComboBox m_TaskCbx = null;
        private TextBox m_KeysTbx = null;
        #endregion

        #region CalcButtonsUi
        private RevitStyleExpander m_CalcButtonsExpander = null;  // expander control
        private StackPanel m_CalcButtonsPanel = null; // stack panel
        private Button m_RunBtn = null;
        #endregion

        #region Public methods
        public PreprocessorManagePanel()
        {
            // The fixed GUID gives the pane the same DockablePaneId on every run, so Revit can
            // match it when the pane is registered and shown.
            Guid guid = new Guid("{E6707DBA-6D1C-42FF-B26B-E64B6F2D20D8}");
            m_PaneId = new Autodesk.Revit.UI.DockablePaneId(guid);

            m_PaneName = String.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.PREPROCESSOR_MANAGE_PANEL_TITLE);

            InitializeComponent();
        }

        public override void Notify()
        {
           
        }

        /// <summary>
        /// INit basic panel & the controls created by panel.
        /// </summary>
        private void InitializeComponent()
        {
            ContentScroller = new ScrollViewer();
            ContentPanel = new StackPanel();
            m_ParamsExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_PARAMETERS, ArrowUpBitmap, ArrowDownBitmap);
            m_ParamsPanel = new StackPanel();
            m_ParamsPropertyGrid = new Grid();
            m_KeysTbx = Utils.ManagePanelUtils.CreateTextbox();
            m_TaskCbx = Utils.ManagePanelUtils.CreateCombobox();

            m_CalcButtonsExpander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_BUTTONS, ArrowUpBitmap, ArrowDownBitmap);
            m_CalcButtonsPanel = new StackPanel();
            m_RunBtn = new Button();

            progressControlsHolder_ = new ProgressControlsHolder(this, false);
            logControlsHolder_ = new LogControlsHolder(this);
            
            InitParamsExpander();
            InitButtonsExpander();
            InitProgressExpander();
            InitLogExpander();

            ContentPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);
            

            ContentScroller.Content = ContentPanel; // scrollviewer will handle the main panel's size
            Content = ContentScroller; // set scrollviewer as the panel's root
        }

        #region InitParamsExpander

        private void InitParamsExpander()
        {
            #region UIElementSetup
            m_ParamsPanel.FlowDirection = FlowDirection.LeftToRight;
            m_ParamsPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);
           
            m_ParamsPropertyGrid.ColumnDefinitions.Add(new ColumnDefinition());
            m_ParamsPropertyGrid.ColumnDefinitions.Add(new ColumnDefinition());

            m_TaskCbx.Background = System.Windows.Media.Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_ParamsPropertyGrid, StringConstants.MANAGE_PANEL_SCRIPT_PROP_LABEL, m_TaskCbx);
            // Lists only the .py files directly inside the configured folder, by file name without
            // the folder. If the folder is missing, the list stays empty.
            if (Directory.Exists(MainCfg.Instance.PreprocessorFolder))
            {
                foreach (var file in Directory.EnumerateFiles(MainCfg.Instance.PreprocessorFolder, "*.py", SearchOption.TopDirectoryOnly))
                {
                    m_TaskCbx.Items.Add(Path.GetFileName(file));
                }
                
            }

            if(m_TaskCbx.Items.Count > 0)
            {
                // With no scripts found there is no selection, and GetTask then returns null.
                m_TaskCbx.SelectedIndex = 0; // first element...
            }

            m_KeysTbx.Text = string.Empty;
            m_KeysTbx.Background = System.Windows.Media.Brushes.White;
            Utils.ManagePanelUtils.AddPropertyToGrid(m_ParamsPropertyGrid, StringConstants.PREPROCESSOR_MANAGE_PACKAGE_KEYS_PROP_LABEL, m_KeysTbx);
            m_ParamsPanel.Children.Add(m_ParamsPropertyGrid);

            #endregion UIElementSetup

            m_ParamsExpander.Children.Add(m_ParamsPanel);
            ContentPanel.Children.Add(m_ParamsExpander);

            // GC.KeepAlive(this) only keeps the instance reachable up to this call and does not
            // change the UI.
            GC.KeepAlive(this);
        }
        #endregion InitParamsExpander

        #region InitButtonsExpander
        private void InitButtonsExpander()
        {
            #region UIElementsSetup
            m_CalcButtonsPanel.FlowDirection = FlowDirection.LeftToRight;
            m_CalcButtonsPanel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            // The run icon is loaded from "Ico/c.png" next to the plug-in assembly, so a missing
            // file throws while the panel is being built.
            var dllFolder = System.IO.Path.GetDirectoryName(typeof(PreprocessorManagePanel).Assembly.Location);

            // run button
            m_RunBtn.Content = Utils.ManagePanelUtils.CreateImage(Utils.ManagePanelUtils.CreateBitmapImageInstance(System.IO.File.OpenRead(Path.Combine(dllFolder, "Ico/c.png"))),
            22d, 22d);
            m_RunBtn.ToolTip = Utils.ManagePanelUtils.CreateTooltip(StringConstants.CALC_MANAGE_PANEL_CALC_BTN_TOOLTIP);
            m_RunBtn.Click += OnRunButtonClick;
            m_RunBtn.Margin = new Thickness(2, 2, 2, 2);

            Grid buttonsGrid = Utils.ManagePanelUtils.CreateButtonsGrid(new Button[] { m_RunBtn });
            m_CalcButtonsPanel.Children.Add(buttonsGrid);

           
            #endregion UIElementsSetup

            m_CalcButtonsExpander.Children.Add(m_CalcButtonsPanel);
            ContentPanel.Children.Add(m_CalcButtonsExpander);

            GC.KeepAlive(this);
        }
        #endregion InitButtonsExpander
        #region InitProgressExpander
        private void InitProgressExpander()
        {
            ContentPanel.Children.Add(progressControlsHolder_.Control);

            GC.KeepAlive(this);
        }
        private void InitLogExpander()
        {
            ContentPanel.Children.Add(logControlsHolder_.Control);

            GC.KeepAlive(this);
        }

        public LogControlsHolder GetLogControlsHolder()
        {
            return logControlsHolder_;
        }

        public ProgressControlsHolder GetProgressControlsHolder()
        {
            return progressControlsHolder_;
        }


        /// <summary>
        /// Handler for run button's click event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnRunButtonClick(object sender, RoutedEventArgs e)
        {
            var externalEventService = ExternalEvents.Services.ExternalEventService.Instance;
            var extEventHandler = externalEventService.GetEventHandler<ExternalEvents.Handlers.PreprocessorExternalEventHandler>();

            if(extEventHandler != null)
            {
                // The request is set before Raise so the handler finds it when Revit runs it in
                // API context. If no handler of that type is registered, the click does nothing.
                extEventHandler.Request.Make((int)ExternalEvents.Handlers.PreprocessorExternalEventHandler.RequestIds.RunPreprocessorScript, null);
                extEventHandler.Event.Raise();
            }

            GC.KeepAlive(this);
        }
        #endregion InitProgressExpander

        public string GetTask()
        {
            // Returns the selected file name, not a full path, or null when nothing is selected.
            var retVal = (string)m_TaskCbx.SelectedItem;
            GC.KeepAlive(this);
            return retVal;
        }

        public string GetKeys()
        {
            // The text is returned exactly as typed, with no trimming or splitting.
            var retVal = m_KeysTbx.Text;
            GC.KeepAlive(this);
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// Log message output directs to the panel's log textbox.
    /// </summary>
    public partial class LogControlsHolder : Alviria.Revit.Ixnotec.Debug.ILogProvider
    {
        private ZenveRix.RevitStyleExpander m_Expander = null;  // expander control
        private StackPanel m_Panel = null;
        private TextBox m_LogTbx = null;

        private IManagePanel parent_;

        public LogControlsHolder(IManagePanel parent)
        {
            parent_ = parent;
            InitializeComponent();
            Setup();
        }

        /// <summary>
        /// Init basic panel & the controls created by panel.
        /// </summary>
        private void InitializeComponent()
        {
            m_Expander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_LOG, parent_.ArrowUpImage, parent_.ArrowDownImage);
            m_Panel = new StackPanel();
            m_LogTbx = Utils.ManagePanelUtils.CreateTextbox();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Setup ui elements and add them to a layout-container.
        /// </summary>
        private void Setup()
        {
            m_Panel.FlowDirection = FlowDirection.LeftToRight;
            m_Panel.Background = new SolidColorBrush(Colors.WhiteSmoke);
            m_LogTbx.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            m_LogTbx.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            // Read-only to the user, with no wrapping and both scroll bars shown; text only
            // arrives through Print and Clear.
            m_LogTbx.IsReadOnly = true;
            m_LogTbx.AcceptsTab = true;
            m_LogTbx.AcceptsReturn = true;
            m_LogTbx.TextWrapping = TextWrapping.NoWrap;
            m_LogTbx.Background = System.Windows.Media.Brushes.White;
            m_LogTbx.Height = 200;
            m_Panel.Children.Add(m_LogTbx);
            m_Expander.Children.Add(m_Panel);

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Set string on the gui.
        /// </summary>
        /// <param name="val"></param>
        private void SetLog(string val)
        {
            m_LogTbx.Text = val;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Append string to the gui.
        /// </summary>
        /// <param name="val"></param>
        private void AppendLog(string val)
        {
            // Rebuilds the whole text each time, ending every entry with CRLF.
            m_LogTbx.Text = string.Concat(m_LogTbx.Text, string.Format("{0}{1}", val, "\r\n"));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Clears the gui. 
        /// </summary>
        public override void Clear()
        {
            // Dispatcher.Invoke runs SetLog synchronously on the text box's UI thread, so Clear
            // can be called from a worker thread and returns after the box is empty.
            m_LogTbx.Dispatcher.Invoke(new Action<string>(SetLog), new object[] { string.Empty });
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Log method with errorNum, list of ID, message.
        /// </summary>
        /// <param name="errorNum"></param>
        /// <param name="elementIds"></param>
        /// <param name="message"></param>
        public override void Print(int errorNum, List<Autodesk.Revit.DB.ElementId> elementIds, string message)
        {
            // elementIds must not be null. An empty list falls back to the "L{n}; message" form.
            if (elementIds.Count == 0)
            {
                Print(errorNum, message);
            }
            else
            {
                // Produces "L{n}(id;id;...); message": for errorNum 3, ids 10 and 20 and message
                // "x" the line is "L3(10;20); x".
                string output = string.Format("L{0}(", errorNum);
                foreach (var id in elementIds)
                {
                    ValueType val = id.IntegerValue;
                    string format = "{0};";

                    output += string.Format(format, val);
                }
                // Removes the separator left after the last id; the list is known to be non-empty
                // here.
                output = output.Substring(0, output.Length - 1); // last ; crap char erase
                output += string.Format("); {0}", message);

                this.Print(output);
            }
        }

        /// <summary>
        /// Log method with errorNum, message as string.
        /// </summary>
        /// <param name="errorNum"></param>
        /// <param name="message"></param>
        public override void Print(int errorNum, string message)
        {
            Print(string.Format("L{0}; {1}", errorNum, message));
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Log method with string. Appends to the gui.
        /// </summary>
        /// <param name="strToAppend"></param>
        public override void Print(string strToAppend)
        {
            // Every log line ends up here and is appended on the UI thread through the dispatcher.
            m_LogTbx.Dispatcher.Invoke(new Action<string>(AppendLog), new object[] { strToAppend });
            GC.KeepAlive(this);
        }

        public RevitStyleExpander Control
        {
            get
            {
                return m_Expander;
            }
        }
    }


    /// <summary>
    /// ManagePanel's result control(s)
    /// </summary>
    public class ResultControlsHolder
    {
        private ZenveRix.RevitStyleExpander m_Expander = null;  // expander control
        private System.Windows.Controls.StackPanel m_Panel = null; // stack panel
        private System.Windows.Controls.Grid m_PropertiesGrid = null;
        /// <summary>
        /// Named controls placed under the property grid in the expander's stack panel; the names
        /// are keys for lookup and removal.
        /// </summary>
        private Dictionary<string, UIElement> controls_;
        /// <summary>
        /// Named property rows added to the two-column grid; there is no removal for these.
        /// </summary>
        private Dictionary<string, Control> properties_;
        private IManagePanel parent_;

        private string m_title;

        public ResultControlsHolder(IManagePanel parent, string title)
        {
            controls_ = new Dictionary<string, UIElement>();
            properties_ = new Dictionary<string, Control>();
            parent_ = parent;
            m_Expander = null;
            m_Panel = null;
            m_PropertiesGrid = null;
            m_title = title;

            // InitializeComponent must run first because Setup puts the grid and panel it creates
            // into the expander.
            InitializeComponent();
            Setup();
        }

        /** New-ify the ui elements and setup default container.
         */
        private void InitializeComponent()
        {
            string title = m_title;
            m_Expander = new RevitStyleExpander(title, parent_.ArrowUpImage, parent_.ArrowDownImage);
            m_Panel = new StackPanel();
            m_PropertiesGrid = new Grid();
        }

        private void Setup()
        {
            m_Panel.FlowDirection = FlowDirection.LeftToRight;
            m_Panel.Background = new SolidColorBrush(Colors.WhiteSmoke);
            m_PropertiesGrid.ColumnDefinitions.Add(new ColumnDefinition());
            m_PropertiesGrid.ColumnDefinitions.Add(new ColumnDefinition());
            m_Panel.Children.Add(m_PropertiesGrid);
            m_Expander.Children.Add(m_Panel);

            GC.KeepAlive(this);
        }

        /** Add property to the grid
         */
        public void AddProperty(string name, string title, Control control)
        {
            // A duplicate name is ignored, and the first control under that name stays in place.
            if(!properties_.ContainsKey(name) && m_PropertiesGrid != null)
            {
                this.properties_.Add(name, control);
                Utils.ManagePanelUtils.AddPropertyToGrid(m_PropertiesGrid, title, control); // add the element itself (the value)
            }
            
            GC.KeepAlive(this);
        }

        /// <summary>
        /// With addToPanel false, the control is only registered by name and can be fetched with
        /// GetControl without being shown.
        /// </summary>
        public void AddControl(string name, UIElement control, bool addToPanel)
        {
            if (!controls_.ContainsKey(name))
            {
                this.controls_.Add(name, control);
                if(addToPanel)
                    m_Panel.Children.Add(control);
            }

            GC.KeepAlive(this);
        }

        public void AddControl(string name, UIElement control)
        {
            if (!controls_.ContainsKey(name))
            {
                this.controls_.Add(name, control);
                m_Panel.Children.Add(control);
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns null for an unknown name rather than throwing.
        /// </summary>
        public UIElement GetControl(string name)
        {
            if (controls_.ContainsKey(name))
            {
                var retVal = controls_[name];
                GC.KeepAlive(this);
                return retVal;
            }

            GC.KeepAlive(this);
            return null;
        }

        public Control GetProperty(string name)
        {
            if (properties_.ContainsKey(name))
            {
                var retval = properties_[name];
                GC.KeepAlive(this);
                return retval;
            }

            GC.KeepAlive(this);
            return null;
        }

        /// <summary>
        /// Removes the control from the panel and forgets the name; an unknown name does nothing.
        /// </summary>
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
        /// The expander header is built from m_title at construction, so setting Title later only
        /// changes the stored string as far as this class goes.
        /// </summary>
        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        public ZenveRix.RevitStyleExpander Control
        {
            get
            {
                return m_Expander;
            }
        }
    }
}
