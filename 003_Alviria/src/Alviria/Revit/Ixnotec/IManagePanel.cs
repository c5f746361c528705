/*
 * Provides an abstract WPF Page for Revit dockable panes that also observes through IObserver,
 * plus a holder that builds a progress section for such a panel. The panel's constructor loads two
 * arrow bitmaps from an Ico folder beside the assembly. ProgressControlsHolder later passes these
 * bitmaps to its RevitStyleExpander, so the panel must be constructed before any holder that uses
 * it. The panel also supplies its docking setup and a text-input filter for decimal number boxes.
 * The holder's Set methods touch the controls directly, while the Async variants route the same
 * calls through each control's Dispatcher.
 */
#pragma warning disable CS0108
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using ZenveRix;
using Autodesk.Revit.UI;
using Alviria.Revit.Utils;
using Xceed.Wpf.Toolkit.Primitives;
using Xceed.Wpf.Toolkit;


namespace Alviria.Revit.Ixnotec
{
    /// <summary>
    /// Subclasses must implement Notify and may override ChildStateChanged and the virtual
    /// properties.
    /// </summary>
    public abstract class IManagePanel : Page, IDockablePaneProvider, IObserver
    {
        /// <summary>
        /// These stay null unless InitializeComponent runs.
        /// </summary>
        protected ScrollViewer ContentScroller;
        protected StackPanel ContentPanel;
        protected DockablePaneId m_PaneId;
        protected string m_PaneName;
        protected bool _closed;
        protected bool m_BlockEEHandler;

        protected BitmapImage ArrowUpBitmap;
        protected BitmapImage ArrowDownBitmap;

        public abstract void Notify();

        public IManagePanel()
        {
            ContentScroller = null;
            ContentPanel = null;
            m_PaneId = null;
            m_PaneName = string.Empty;
            // A new panel reports IsClosed as true until something sets it.
            _closed = true;
            m_BlockEEHandler = false;

            ArrowUpBitmap = null;
            ArrowDownBitmap = null;

            // Runs in the constructor, so ArrowUpImage and ArrowDownImage are already loaded when
            // a ProgressControlsHolder reads them.
            this.InitImages();
        }

        /// <summary>
        /// Wraps a vertical StackPanel in a ScrollViewer and makes that the page content;
        /// ContentPanel is the stack panel that content is added to.
        /// </summary>
        void InitializeComponent()
        {
            ContentScroller = new ScrollViewer();
            StackPanel sp = new StackPanel();
            ContentPanel = sp;

            ContentScroller.Content = sp;
            this.Content = ContentScroller;
        }

        private void InitImages()
        {
            // Icons are resolved against the folder that holds this assembly, not the working
            // directory. File.OpenRead throws if either file is missing, and that exception
            // escapes the constructor.
            string folderName = Path.GetDirectoryName(typeof(IManagePanel).Assembly.Location);
            this.ArrowUpBitmap = ManagePanelUtils.CreateBitmapImageInstance(System.IO.File.OpenRead(Path.Combine(folderName, @"Ico/arrow-up.png")));
            this.ArrowDownBitmap = ManagePanelUtils.CreateBitmapImageInstance(System.IO.File.OpenRead(Path.Combine(folderName, @"Ico/arrow-down.png")));
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Empty by default; a hook for subclasses to react when a child reports a change.
        /// </summary>
        public virtual void ChildStateChanged(object childObj)
        {

        }

        public virtual BitmapImage ArrowUpImage
        {
            get
            {
                return ArrowUpBitmap;
            }
        }

        public virtual BitmapImage ArrowDownImage
        {
            get
            {
                return ArrowDownBitmap;
            }
        }

        public virtual DockablePaneId PaneGUID 
        { 
            get 
            { 
                return m_PaneId; 
            } 
        }

        public virtual string PaneName 
        {
            get
            {
                return m_PaneName;
            } 
        }

        public virtual bool IsClosed 
        { 
            get 
            { 
                return _closed; 
            }

            set
            {
                _closed = value;
            } 
        }

        public virtual void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            // The pane starts docked on the right, tabbed behind Revit's built-in Project Browser.
            data.InitialState = new DockablePaneState();
            data.InitialState.DockPosition = DockPosition.Right;
            data.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Intended as a TextInput handler for numeric boxes; setting e.Handled to true drops the
        /// typed text. For example, with a box holding "1.5", typing "7" is accepted, typing "a" is
        /// rejected by the first check, and typing "." is rejected by the second because a dot is
        /// already present.
        /// </summary>
        public void OnDoubleValuedTbx_TextInput(object sender, TextCompositionEventArgs e)
        {

            // Only the first character of the input is tested. An exact "." is let through here so
            // that the next block can decide on it.
            if (!char.IsControl(e.Text, 0) && !char.IsDigit(e.Text, 0))
            {
                if (e.Text != ".")
                {
                    e.Handled = true;
                }
            }

            // The duplicate-dot check applies only to a TextBox or a DoubleUpDown; other senders
            // get the first filter alone.
            if (Common.IsInstance(sender, typeof(TextBox)) == true)
            {
                {
                    if (e.Text == "." && ((TextBox)sender).Text.IndexOf('.') > -1)
                    {
                        e.Handled = true;
                    }
                }
            }
            else if (Common.IsInstance(sender, typeof(DoubleUpDown)) == true)
            {
                if (e.Text == "." && ((DoubleUpDown)sender).Text.IndexOf('.') > -1)
                {
                    e.Handled = true;
                }
            }

            GC.KeepAlive(this);
            return;
        }
    }

    /// <summary>
    /// Builds an expander holding a status label, a phase progress bar and a total progress bar. It
    /// exposes the expander through Control and setters for each control.
    /// </summary>
    public class ProgressControlsHolder
    {
        /// <summary>
        /// The two-argument constructor overwrites this value; the one-argument constructor leaves
        /// it true, so that holder shows the phase bar.
        /// </summary>
        private bool includePhaseProgress_ = true;

        private IManagePanel parent_;

        private RevitStyleExpander m_Expander;

        private StackPanel m_Panel;

        private Label m_StatusLbl;
        private ProgressBar m_TotalPgb;
        private ProgressBar m_PhasePgb;

        public ProgressControlsHolder(IManagePanel parent, bool includePhaseProgress)
        {
            parent_ = parent;
            m_Expander = null;
            m_Panel = null;
            m_StatusLbl = null;
            m_TotalPgb = null;
            m_PhasePgb = null;

            includePhaseProgress_ = includePhaseProgress;

            // InitializeComponent must come first because Setup configures and nests the controls
            // it creates.
            this.InitializeComponent();
            this.Setup();
        }

        public ProgressControlsHolder(IManagePanel parent)
        {
            parent_ = parent;
            m_Expander = null;
            m_Panel = null;
            m_StatusLbl = null;
            m_TotalPgb = null;
            m_PhasePgb = null;

            this.InitializeComponent();
            this.Setup();
        }

        /// <summary>
        /// The expander's header comes from StringConstants and its arrows from the parent panel,
        /// so parent_ must be non-null here.
        /// </summary>
        void InitializeComponent()
        {
            m_Expander = new RevitStyleExpander(StringConstants.MANAGE_PANEL_EXPANDERS_PROGRESS, 
                parent_.ArrowUpImage, parent_.ArrowDownImage);
            m_Panel = new StackPanel();
            m_StatusLbl = new Label();
            m_TotalPgb = new ProgressBar();
            m_PhasePgb = new ProgressBar();
        }

        void Setup()
        {
            m_Panel.FlowDirection = FlowDirection.LeftToRight;
            m_Panel.Background = new SolidColorBrush(Colors.WhiteSmoke);

            m_StatusLbl.Margin = new Thickness(2.0, 5.0, 2.0, 5.0);
            m_Panel.Children.Add(m_StatusLbl);

            m_PhasePgb.Height = 20.0;
            m_PhasePgb.Margin = new Thickness(2.0, 5.0, 2.0, 5.0);
            // A collapsed bar takes no layout space but is still added, so SetPhaseProgress keeps
            // working without anything visible.
            if (includePhaseProgress_ == false)
            {
                m_PhasePgb.Visibility = Visibility.Collapsed;
            }
            // The stack order from top to bottom is status label, phase bar, then total bar.
            m_Panel.Children.Add(m_PhasePgb);

            m_TotalPgb.Height = 20.0;
            m_TotalPgb.Margin = new Thickness(2.0, 5.0, 2.0, 5.0);
            m_Panel.Children.Add(m_TotalPgb);

            // The expander is not attached to the parent panel here; the caller places Control
            // wherever it wants.
            m_Expander.Children.Add(m_Panel);

            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// The plain setters touch WPF controls directly, so they must run on the controls' UI
        /// thread.
        /// </summary>
        public void SetPhaseProgress(double val)
        {
            m_PhasePgb.Value = val;

            GC.KeepAlive(this);
            return;
        }

        public void SetTotalProgress(double val)
        {
            m_TotalPgb.Value = val;

            GC.KeepAlive(this);
            return;
        }

        public void SetStatus(string val)
        {
            m_StatusLbl.Content = val;

            GC.KeepAlive(this);
            return;
        }


        /// <summary>
        /// Despite the name, Dispatcher.Invoke is synchronous: the calling thread waits until the
        /// UI thread has run SetPhaseProgress. This is the entry point for code running on
        /// background threads.
        /// </summary>
        public void SetPhaseProgressAsync(double val)
        {
            m_PhasePgb.Dispatcher.Invoke(new Action<double>(SetPhaseProgress), val);

            GC.KeepAlive(this);
            return;
        }

        public void SetTotalProgressAsync(double val)
        {
            m_TotalPgb.Dispatcher.Invoke(new Action<double>(SetTotalProgress), val);

            GC.KeepAlive(this);
            return;
        }

        public void SetStatusAsync(string val)
        {
            m_StatusLbl.Dispatcher.Invoke(new Action<string>(SetStatus), val);

            GC.KeepAlive(this);
            return;
        }

        public RevitStyleExpander Control
        {
            get
            {
                return m_Expander;
            }
        }
    }
}
